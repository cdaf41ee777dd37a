/*
 * Runs the page where a user in the "local" role submits a support question with an optional set
 * of attachments. OnInitializedAsync loads the question categories, applies the default or
 * query-string category, waits for the cascaded user info and then clears _isLoading; until then
 * the page shows only a spinner. BuildRenderTree and BuildTicketForm draw the form from
 * CreateTicketSubmission and the page fields, and the event handlers update those fields to drive
 * the next render. Picking a category cancels any pending article search, waits a delay and then
 * fetches suggested articles. A valid submit posts the model with the non-null attachment slots,
 * then resets the form, shows a toast and navigates to the new ticket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MineVik.Api.Models.SupportSolution;
using MineVik.Api.Models.SupportTicket;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Extensions;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Support;
using MineVik.Web.GaldaNo.Shared.Toast;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using MineVik.Web.Shared.Helpers;

namespace MineVik.Web.GaldaNo.Pages.Support;

[Authorize(Roles = "local")]
[Route("/support/questions/new")]
public class CreateTicket : BaseGaldaNoAuthPage
{
    /// <summary>
    /// Awaited at the end of OnInitializedAsync. BuildRenderTree reads _myInfoItem only after
    /// _isLoading is cleared, so FirstName is available by then.
    /// </summary>
    [CascadingParameter] private Task<MineVik.Api.Models.MyInfoItem> _myInfoItemTask {get;set;}
    private MineVik.Api.Models.MyInfoItem _myInfoItem {get;set;}
    [Inject]
    private IToastService ToastService { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private ISupportSolutionClient SupportSolutionClient { get; set; }
    [Inject] private ISupportTicketClient SupportTicketClient { get; set; }

    /// <summary>
    /// Starts true so the first renders show only the spinner. This keeps them from touching
    /// _myInfoItem and _ticketFormFieldItems, which stay null until initialization finishes.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    private string _errorMessage { get; set; } = string.Empty;
    /// <summary>
    /// The model bound to the EditForm. After a successful submit it is replaced with a new
    /// instance, which empties the fields on the next render.
    /// </summary>
    public CreateTicketSubmission CreateTicketSubmission { get; set; } = new();
    private TicketFormFieldsItem _ticketFormFieldItems { get; set; }
    /// <summary>
    /// Starts with three empty slots, matching the three-attachment limit, and null marks an empty
    /// slot. OnInputFileChange replaces the whole array, so its length then equals the number of
    /// files picked. ClearAttachments nulls slots without changing the length.
    /// </summary>
    private IBrowserFile[] _loadedFiles = new IBrowserFile[3];
    private string _attachmentErrorMessage { get; set; } = string.Empty;
    private string _loadTicketFormFieldsErrorMessage { get; set; } = string.Empty;
    /// <summary>
    /// Cleared on each category change and replaced wholesale by successful search results.
    /// </summary>
    private List<SolutionArticleFromSearchItem> _searchArticles { get; set; } = new();
    private string _searchErrorMessage { get; set; } = string.Empty;
    /// <summary>
    /// Updated from the textarea's oninput events, so the counter changes on each keystroke.
    /// Description itself is only written through ValueChanged.
    /// </summary>
    private int _descriptionLength;
    /// <summary>
    /// Debounces the article search: each category change cancels this source before replacing it,
    /// so a search still waiting out its delay for an older selection is dropped.
    /// </summary>
    private CancellationTokenSource _articleSearchCancellationTokenSource = new();

    /// <summary>
    /// Compared case-insensitively with the category values in OnInitializedAsync; no match leaves
    /// the default first category.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "qcd")]
    public string? QuestionCategoryQueryVal { get; set; }

    /// <summary>
    /// Looked up only among the choices of the category matched by "qcd".
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "qsd")]
    public string? QuestionSubcategoryQueryVal { get; set; }

    /// <summary>
    /// Sequence numbers are constants tied to source positions, which Blazor's diffing uses to
    /// match frames between renders. New elements need numbers not already used in this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);

        __builder.OpenComponent<DynamicPageTitle>(0);
        __builder.CloseComponent();

        // Returning here means nothing below reads _myInfoItem or _ticketFormFieldItems while they
        // are still null.
        if (_isLoading)
        {
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "container");
            __builder.OpenComponent<ShowLoading>(3);
            __builder.CloseComponent();
            __builder.CloseElement();
            return;
        }

        __builder.OpenElement(4, "section");
        __builder.AddAttribute(5, "class", "page-title");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "container");
        __builder.OpenComponent<SupportTicketNav>(8);
        __builder.AddAttribute(9, "class", "mb-5");
        __builder.CloseComponent();
        __builder.AddMarkupContent(10, "\r\n\r\n            ");
        __builder.OpenElement(11, "h3");
        __builder.AddAttribute(12, "class", "title text-transform-none mb-3");
        __builder.AddMarkupContent(13, "\r\n                Hi, ");
        __builder.AddContent(14, _myInfoItem.FirstName);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.OpenElement(15, "section");
        __builder.OpenElement(16, "div");
        __builder.AddAttribute(17, "class", "sm-container");
        __builder.AddMarkupContent(18, "<p class=\"fs-14px fs-md-20px lh-19_0px lh-md-28_0px mb-3\">\r\n                We're here to make sure your questions get speedy answers. Choose a topic from the dropdown below and suggested articles will appear. If you don't find what you need, submit a question, and we'll get back to you promptly (all questions will receive a response within 1 - 3 business days).\r\n            </p>");

        // The form is drawn only if the form fields loaded. On failure _ticketFormFieldItems stays
        // null and this error heading replaces the form.
        if (string.IsNullOrWhiteSpace(_loadTicketFormFieldsErrorMessage))
        {
            __builder.OpenComponent<EditForm>(19);
            __builder.AddAttribute(20, "Model", CreateTicketSubmission);
            __builder.AddAttribute(21, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            __builder.AddAttribute(22, "class", "d-block mt-3 text-dark");
            // The EditContext argument is unused. BuildTicketForm writes into the fragment's own
            // builder, so its sequence numbers start a separate tree under the EditForm.
            __builder.AddAttribute(23, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildTicketForm(formBuilder)));
            __builder.CloseComponent();
        }
        else
        {
            // Uses 163–165 so these numbers differ from 19–23, which the form branch of the same
            // method uses.
            __builder.OpenElement(163, "h1");
            __builder.AddAttribute(164, "class", "text-danger");
            __builder.AddContent(165, _loadTicketFormFieldsErrorMessage);
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Builds a Bootstrap row with two columns. The left holds the category, subcategory,
    /// description and attachment fields, and the right holds the suggested articles. A full-width
    /// submit row follows. The order classes put the suggestions above the fields on narrow screens
    /// and to their right on large ones.
    /// </summary>
    private void BuildTicketForm(RenderTreeBuilder formBuilder)
    {
        // Checks the data annotations on CreateTicketSubmission. OnValidSubmit runs only when they
        // pass, and the ValidationMessage components below show errors per field.
        formBuilder.OpenComponent<DataAnnotationsValidator>(24);
        formBuilder.CloseComponent();
        formBuilder.AddMarkupContent(25, "\r\n                    ");
        formBuilder.OpenElement(26, "div");
        formBuilder.AddAttribute(27, "class", "row mb-5");

        formBuilder.OpenElement(28, "div");
        formBuilder.AddAttribute(29, "class", "col-12 col-lg-8 order-2 order-lg-1");

        formBuilder.OpenElement(30, "div");
        formBuilder.AddAttribute(31, "class", "form-group position-relative mb-3");
        formBuilder.AddMarkupContent(32, "<label for=\"QuestionCategory\" class=\"form-label support-floating-label text-dark fw-bold fs-9px fs-md-14px lh-12_0px lh-md-19px\">Question Category<span class=\"text-danger\">*</span></label>\r\n                                ");
        formBuilder.OpenComponent<InputSelect<string>>(33);
        formBuilder.AddAttribute(34, "id", "QuestionCategory");
        // ValueExpression names the field for validation. ValueChanged goes to the category
        // handler rather than a plain setter, so a change also resets the subcategory and starts a
        // search.
        formBuilder.AddAttribute(35, "ValueExpression", (Expression<Func<string>>)(() => CreateTicketSubmission.QuestionCategory));
        formBuilder.AddAttribute(36, "Value", CreateTicketSubmission.QuestionCategory);
        formBuilder.AddAttribute(37, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleDescriptionQuestionCategoryOnChangeAsync));
        formBuilder.AddAttribute(38, "class", "form-select support-question-category-dropdown p-2 text-bold");
        formBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(optionBuilder =>
        {
            // Each option uses the category's Value for both the submitted value and the visible
            // text.
            foreach (var category in _ticketFormFieldItems.QuestionCategories)
            {
                optionBuilder.OpenElement(40, "option");
                optionBuilder.AddAttribute(41, "value", category.Value);
                optionBuilder.AddAttribute(42, "class", "text-dark fw-bold fs-12px fs-md-18px lh-21_0px lh-md-32px p-2");
                optionBuilder.AddContent(43, category.Value);
                optionBuilder.CloseElement();
            }
        }));
        formBuilder.CloseComponent();
        formBuilder.AddMarkupContent(44, "\r\n\r\n                                ");
        formBuilder.OpenComponent<ValidationMessage<string>>(45);
        formBuilder.AddAttribute(46, "For", (Expression<Func<string>>)(() => CreateTicketSubmission.QuestionCategory));
        formBuilder.CloseComponent();
        formBuilder.CloseElement();

        // Single throws unless exactly one category equals QuestionCategory. Before the form
        // renders, the value is always set from this list, either the first entry or one matched
        // from the query.
        var selectedQuestionCategory = _ticketFormFieldItems.QuestionCategories.Single(x => x.Value == CreateTicketSubmission.QuestionCategory);
        // Categories without choices get no subcategory dropdown, and QuestionSubcategory stays
        // null from the handler's FirstOrDefault.
        if (selectedQuestionCategory.Choices.Any())
        {
            formBuilder.OpenElement(47, "div");
            formBuilder.AddAttribute(48, "class", "form-group position-relative mb-3");
            formBuilder.AddMarkupContent(49, "<label for=\"QuestionSubcategory\" class=\"form-label support-floating-label text-dark fw-bold fs-9px fs-md-14px lh-12_0px lh-md-19px\">Question Subcategory<span class=\"text-danger\">*</span></label>\r\n                                    ");
            formBuilder.OpenComponent<InputSelect<string>>(50);
            formBuilder.AddAttribute(51, "id", "QuestionSubcategory");
            formBuilder.AddAttribute(52, "ValueExpression", (Expression<Func<string>>)(() => CreateTicketSubmission.QuestionSubcategory));
            formBuilder.AddAttribute(53, "Value", CreateTicketSubmission.QuestionSubcategory);
            formBuilder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this, HandleDescriptionQuestionSubcategoryOnChange));
            formBuilder.AddAttribute(55, "class", "form-select support-question-category-dropdown p-2 text-bold");
            formBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(optionBuilder =>
            {
                foreach (var subcategory in selectedQuestionCategory.Choices)
                {
                    optionBuilder.OpenElement(57, "option");
                    optionBuilder.AddAttribute(58, "value", subcategory.Value);
                    optionBuilder.AddAttribute(59, "class", "text-dark fw-bold fs-12px fs-md-18px lh-21_0px lh-md-32px p-2");
                    optionBuilder.AddContent(60, subcategory.Value);
                    optionBuilder.CloseElement();
                }
            }));
            formBuilder.CloseComponent();
            formBuilder.AddMarkupContent(61, "\r\n\r\n\r\n                                    ");
            formBuilder.OpenComponent<ValidationMessage<string>>(62);
            formBuilder.AddAttribute(63, "For", (Expression<Func<string>>)(() => CreateTicketSubmission.QuestionSubcategory));
            formBuilder.CloseComponent();
            formBuilder.CloseElement();
        }

        formBuilder.OpenElement(64, "div");
        formBuilder.AddAttribute(65, "class", "form-group position-relative mb-3");
        formBuilder.AddMarkupContent(66, "<label for=\"Description\" class=\"form-label support-floating-label text-dark fw-bold fs-9px fs-md-14px lh-12_0px lh-md-19px\">Description<span class=\"text-danger\">*</span></label>\r\n                                ");
        formBuilder.OpenComponent<InputTextArea>(67);
        formBuilder.AddAttribute(68, "id", "Description");
        // The browser stops input at 500 characters, the same figure shown as the counter's
        // maximum.
        formBuilder.AddAttribute(69, "maxlength", "500");
        formBuilder.AddAttribute(70, "placeholder", "Type something...");
        // Fires on every keystroke to refresh the character count. The EventCallback re-renders
        // the page after HandleDescriptionTextBoxOnInput returns.
        formBuilder.AddAttribute(71, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleDescriptionTextBoxOnInput));
        formBuilder.AddAttribute(72, "class", "form-control support-description-input fs-11px fs-md-16px lh-17_0px lh-md-26px mb-2 pt-3");
        formBuilder.AddAttribute(73, "Value", CreateTicketSubmission.Description);
        formBuilder.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => CreateTicketSubmission.Description = value));
        formBuilder.AddAttribute(75, "ValueExpression", (Expression<Func<string>>)(() => CreateTicketSubmission.Description));
        formBuilder.CloseComponent();
        formBuilder.AddMarkupContent(76, "\r\n                                ");
        formBuilder.OpenElement(77, "div");
        formBuilder.AddAttribute(78, "class", "row");
        formBuilder.OpenElement(79, "div");
        formBuilder.AddAttribute(80, "class", "col-12 col-md-4 order-1 order-md-2");
        formBuilder.OpenElement(81, "div");
        formBuilder.AddAttribute(82, "class", "d-flex justify-content-md-end mb-2");
        formBuilder.OpenElement(83, "p");
        formBuilder.AddAttribute(84, "class", "text-dark mb-1");
        formBuilder.AddContent(85, "Character Count: ");
        formBuilder.AddContent(86, _descriptionLength);
        formBuilder.AddContent(87, "/");
        formBuilder.AddContent(88, 500);
        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(89, "\r\n                                    ");
        formBuilder.OpenElement(90, "div");
        formBuilder.AddAttribute(91, "class", "col-12 col-md-8 order-2 order-md-1");
        formBuilder.OpenComponent<ValidationMessage<string>>(92);
        formBuilder.AddAttribute(93, "For", (Expression<Func<string>>)(() => CreateTicketSubmission.Description));
        formBuilder.CloseComponent();
        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(94, "\r\n\r\n                            ");

        formBuilder.OpenElement(95, "div");
        formBuilder.AddAttribute(96, "class", "form-group mt-2 mb-3");
        formBuilder.OpenElement(97, "label");
        formBuilder.AddAttribute(98, "for", "files");
        formBuilder.AddAttribute(99, "class", "text-blue-3 fw-bold fs-12px fs-md-18px lh-21_0px lh-md-32_0px support-hidden-file-input-label p-");
        formBuilder.AddMarkupContent(100, "<img src=\"assets/shared/images/support-icons/attachment-paperclip.png\" class=\"support-attachment-icon p-1\">\r\n                                    Attachment\r\n                                    ");
        // With multiple set, several files can be picked at once and OnChange hands them all to
        // OnInputFileChange. The onclick handler empties the slots first, so each new pick
        // replaces the previous set instead of adding to it.
        formBuilder.OpenComponent<InputFile>(101);
        formBuilder.AddAttribute(102, "id", "files");
        formBuilder.AddAttribute(103, "multiple", true);
        formBuilder.AddAttribute(104, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, OnInputFileChange));
        formBuilder.AddAttribute(105, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearAttachments));
        formBuilder.AddAttribute(106, "class", "form-control support-hidden-file-input text-bold");
        // The accept filter uses the keys of the map, which are MIME types. The visible list below
        // shows the extension values instead.
        formBuilder.AddAttribute(107, "accept", string.Join(", ", ConstantsLite.SupportFileUploadMimeTypeToFileExtension.Keys));
        formBuilder.CloseComponent();
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(108, "\r\n\r\n                                ");
        formBuilder.OpenElement(109, "p");
        formBuilder.AddAttribute(110, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
        formBuilder.AddContent(111, "Accepted file types: ");
        // Each map value is a collection of extensions. The extensions in each value are joined
        // first, then the groups are joined with the same separator.
        formBuilder.AddContent(112, string.Join(", ", ConstantsLite.SupportFileUploadMimeTypeToFileExtension.Select(x => string.Join(", ", x.Value))));
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(113, "\r\n                                ");
        formBuilder.OpenElement(114, "p");
        formBuilder.AddAttribute(115, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
        formBuilder.AddContent(116, "Max combined attachment size: ");
        // The same 20971520-byte limit that OnInputFileChange checks, formatted for display.
        formBuilder.AddContent(117, 20971520L.BytesToString());
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(118, "\r\n                                ");
        formBuilder.OpenElement(119, "p");
        formBuilder.AddAttribute(120, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-4");
        formBuilder.AddContent(121, "Max number of attachments ");
        // Matches the GetMultipleFiles(3) limit and the three initial slots.
        formBuilder.AddContent(122, 3);
        formBuilder.CloseElement();

        if (!string.IsNullOrWhiteSpace(_attachmentErrorMessage))
        {
            formBuilder.OpenElement(123, "p");
            formBuilder.AddAttribute(124, "class", "text-danger");
            formBuilder.AddContent(125, _attachmentErrorMessage);
            formBuilder.CloseElement();
        }

        // Slots can hold nulls after clearing. Only filled slots are listed, and the Clear button
        // appears only when at least one slot is filled.
        if (_loadedFiles.Any(x => x != null))
        {
            foreach (var file in _loadedFiles)
            {
                if (file != null)
                {
                    formBuilder.OpenElement(126, "p");
                    formBuilder.AddAttribute(127, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
                    formBuilder.AddMarkupContent(128, "<img src=\"assets/shared/images/support-icons/attachment-paperclip.png\" class=\"support-attachment-icon p-1\">\r\n                                                ");
                    formBuilder.AddContent(129, file.Name);
                    formBuilder.AddContent(130, " (");
                    formBuilder.AddContent(131, file.Size.BytesToString());
                    formBuilder.AddMarkupContent(132, ")\r\n                                            ");
                    formBuilder.CloseElement();
                }
            }

            formBuilder.OpenElement(133, "button");
            formBuilder.AddAttribute(134, "class", "btn btn-outline-dark p-1 fs-9px fs-md-14px lh-13_0px lh-md-19px mb-4");
            formBuilder.AddAttribute(135, "type", "button");
            // type "button" keeps this click from submitting the surrounding EditForm.
            formBuilder.AddAttribute(136, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAttachments));
            formBuilder.AddContent(137, "Clear");
            formBuilder.CloseElement();
        }

        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(138, "\r\n                        ");

        formBuilder.OpenElement(139, "div");
        formBuilder.AddAttribute(140, "class", "col-12 col-lg-4 order-1 order-lg-2 position-relative");
        formBuilder.OpenElement(141, "div");
        formBuilder.AddAttribute(142, "class", "support-article-create-ticket-search-area");
        // An error takes precedence over suggestions. Since the list is cleared on every category
        // change, a failed search shows only the error text.
        if (!string.IsNullOrWhiteSpace(_searchErrorMessage))
        {
            formBuilder.OpenElement(143, "p");
            formBuilder.AddAttribute(144, "class", "text-danger fs-15px fs-md-22px lh-18_0px lh-md-24_0px");
            formBuilder.AddContent(145, _searchErrorMessage);
            formBuilder.CloseElement();
        }
        else if (_searchArticles.Any())
        {
            formBuilder.AddMarkupContent(146, "<h4 class=\"text-purple fs-20px lh-28_0px fw-bold\">Suggested articles</h4>");
            foreach (var article in _searchArticles)
            {
                formBuilder.OpenElement(147, "a");
                formBuilder.AddAttribute(148, "class", "d-flex justify-content-between align-items-center mb-1");
                // The link is built from the article's folder and id. target _blank opens it in a
                // new tab, so the page with the form stays open.
                formBuilder.AddAttribute(149, "href", $"support/categories/{article.FolderId}/articles/{article.Id}");
                formBuilder.AddAttribute(150, "target", "_blank");
                formBuilder.OpenElement(151, "h4");
                formBuilder.AddAttribute(152, "class", "fs-14px fs-md-18px lh-18_0px lh-md-24_0px text-blue-3 fw-bold mb-0");
                formBuilder.AddContent(153, article.Title);
                formBuilder.CloseElement();
                formBuilder.AddContent(154, " ");
                formBuilder.AddMarkupContent(155, "<h4 class=\"text-blue-3 fw-bold fs-34px mb-0\">&nbsp;&gt;</h4>");
                formBuilder.CloseElement();
            }
        }
        formBuilder.CloseElement();
        formBuilder.CloseElement();
        formBuilder.AddMarkupContent(156, "\r\n                        ");

        formBuilder.OpenElement(157, "div");
        formBuilder.AddAttribute(158, "class", "col-12 order-3");
        // Set by HandleValidSubmit when the post fails or returns an error.
        if (!string.IsNullOrWhiteSpace(_errorMessage))
        {
            formBuilder.OpenElement(159, "p");
            formBuilder.AddAttribute(160, "class", "text-danger fs-14px fs-md-20px lh-19_0px lh-md-28_0px mb-3");
            formBuilder.AddContent(161, _errorMessage);
            formBuilder.CloseElement();
        }
        // The submit button makes the EditForm validate and, if the model is valid, call
        // HandleValidSubmit.
        formBuilder.AddMarkupContent(162, "<div class=\"d-flex align-items-center mt-3\"><button class=\"btn btn-blue-arrow\" type=\"submit\">\r\n                                    SUBMIT\r\n                                    <span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span></button></div>");
        formBuilder.CloseElement();

        formBuilder.CloseElement();
    }

    /// <summary>
    /// The form fields load first, which sets the default category and completes its search. A
    /// query-string category then runs the same handler with its own delay and search. The cascaded
    /// user info is awaited last, and only then is loading cleared.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadTicketFormFields();

        // ?. skips preselection when the form fields failed to load. If "qcd" is absent, ?.ToLower
        // yields null and no category can match, so the default stays. For example, "?qcd=abc"
        // selects a category whose value is "ABC".
        var selectedQuestionCategoryFromQuery = _ticketFormFieldItems?.QuestionCategories.FirstOrDefault(x => x.Value.ToLower() == QuestionCategoryQueryVal?.ToLower());
        if (selectedQuestionCategoryFromQuery is not null)
        {
            // Goes through the dropdown's handler so the subcategory resets to the first choice
            // and a search runs, exactly as if the user picked it.
            await HandleDescriptionQuestionCategoryOnChangeAsync(selectedQuestionCategoryFromQuery.Value);

            // If "qsd" matches none of this category's choices, the first choice set by the
            // handler remains.
            var selectedQuestionSubcategoryFromQuery = selectedQuestionCategoryFromQuery.Choices.FirstOrDefault(x => x.Value.ToLower() == QuestionSubcategoryQueryVal?.ToLower());
            if (selectedQuestionSubcategoryFromQuery is not null)
            {
                HandleDescriptionQuestionSubcategoryOnChange(selectedQuestionSubcategoryFromQuery.Value);
            }
        }

        _myInfoItem= await _myInfoItemTask;
        _isLoading = false;
    }

    /// <summary>
    /// Loads the categories and their subcategory choices used by both dropdowns. A null or error
    /// response leaves _ticketFormFieldItems null and sets the message that replaces the form.
    /// </summary>
    private async Task LoadTicketFormFields()
    {
        var response = await SupportTicketClient.GetSupportTicketFormFieldsAsync();
        if (response is not null && !response.IsError)
        {
            // Data is asserted non-null. The following call selects the first category, which
            // needs a non-empty list, so the form has a valid category before its first render.
            _ticketFormFieldItems = response.Data!;

            //NOTE: Workaround (because of Loaded From DB) to call value changes after everything is loaded
            await HandleDescriptionQuestionCategoryOnChangeAsync(_ticketFormFieldItems.QuestionCategories.First().Value);
        }
        else
        {
            _loadTicketFormFieldsErrorMessage = "Failed to load question form.";
        }
    }

    /// <summary>
    /// Sets the category and resets the subcategory to the new category's first choice, or null if
    /// it has none. It then empties the suggestions, cancels any pending search and starts a new
    /// delayed search. For example, a value of "Tax" (three characters) searches, while "ID" (two)
    /// only clears the search error.
    /// </summary>
    private async Task HandleDescriptionQuestionCategoryOnChangeAsync(string value)
    {
        CreateTicketSubmission.QuestionCategory = value;
        CreateTicketSubmission.QuestionSubcategory =
            _ticketFormFieldItems.QuestionCategories.Single(x => x.Value == value).Choices.FirstOrDefault()?.Value;
        _searchArticles.Clear();

        var searchText = value ?? string.Empty;

        // Cancelling before replacing the source ends an older call's pending delay with
        // TaskCanceledException, which that call catches, so its stale search never runs.
        _articleSearchCancellationTokenSource.Cancel();
        // For values under three characters the old source stays cancelled. Cancelling it again on
        // the next call has no effect.
        if (searchText.Length >= 3)
        {
            _articleSearchCancellationTokenSource = new CancellationTokenSource();
            try
            {
                // Both tokens are read from the new source before awaiting. Cancellation during
                // the delay cancels the continuation too, so awaiting the unwrapped task throws
                // TaskCanceledException. Once the search has started, cancelling no longer stops
                // it, since SearchArticleApi takes no token. InvokeAsync runs the search through
                // the component's dispatcher because the continuation need not run there.
                await Task.Delay(GaldaNoConstants.SupportSearchDelayMilliseconds, _articleSearchCancellationTokenSource.Token).ContinueWith(async task => { await InvokeAsync(() => SearchArticleApi(searchText)); }, _articleSearchCancellationTokenSource.Token).Unwrap();
            }
            catch (TaskCanceledException)
            {
                // A newer selection replaced this search.
            }
        }
        else
        {
            // The suggestions were already cleared above, so with no error either, the search
            // panel renders empty.
            _searchErrorMessage = string.Empty;
        }
    }

    /// <summary>
    /// Only assigns the value. With no await inside, the method completes synchronously, so
    /// OnInitializedAsync sees the new value as soon as the call returns.
    /// </summary>
    private async void HandleDescriptionQuestionSubcategoryOnChange(string value)
    {
        CreateTicketSubmission.QuestionSubcategory = value;
    }

    /// <summary>
    /// A null value counts as 0; otherwise the string's length is used, so "Hello" gives 5.
    /// </summary>
    private async Task HandleDescriptionTextBoxOnInput(ChangeEventArgs e)
    {
        _descriptionLength = e.Value is not null ? ((string)e.Value).Length : 0;
    }

    /// <summary>
    /// On success the results replace the list and any old error is cleared. On failure only the
    /// error is set, leaving the list the category handler emptied. StateHasChanged re-renders so
    /// the panel shows the outcome.
    /// </summary>
    private async Task SearchArticleApi(string searchText)
    {
        var response = await SupportSolutionClient.GetArticlesBySearchTerm(searchText);
        if (response is not null && !response.IsError)
        {
            _searchArticles = response.Data.ToList();
            _searchErrorMessage = string.Empty;
        }
        else
        {
            _searchErrorMessage = "Search for articles failed.";
        }

        StateHasChanged();
    }

    /// <summary>
    /// Clears any earlier attachment error first. GetMultipleFiles throws when more files than its
    /// limit are picked, which is why the count is checked before calling it. For example, files of
    /// 12582912 and 9437184 bytes sum to 22020096, over 20971520, so both are dropped with the
    /// plural message. A single file over the limit gets the singular message.
    /// </summary>
    private async Task OnInputFileChange(InputFileChangeEventArgs e)
    {
        _attachmentErrorMessage = string.Empty;
        if (e.FileCount > 3)
        {
            await ClearAttachments();
            _attachmentErrorMessage = $"Attachments not added. Please upload no more than {3} attachments.";
            return;
        }

        var files = e.GetMultipleFiles(3);
        var combinedFileSize = files.Sum(x => x.Size);
        if (combinedFileSize <= 20971520L)
        {
            // Replaces the slot array, so its length becomes the number of files picked, from zero
            // to three.
            _loadedFiles = files.ToArray();
        }
        else
        {
            await ClearAttachments();
            if (e.FileCount == 1)
            {
                _attachmentErrorMessage = $"Attachment not added. File exceeds maximum size of {20971520L.BytesToString()}.";
            }
            else
            {
                _attachmentErrorMessage = $"Attachments not added. Combined file sizes exceed maximum of {20971520L.BytesToString()}.";
            }
        }

        // Re-renders so the file list or the error shows right after the selection.
        StateHasChanged();
    }

    /// <summary>
    /// The Clear button's handler; it empties the slots and the browser input through
    /// ClearAttachments.
    /// </summary>
    private async Task HandleClearAttachments()
    {
        await ClearAttachments();
        StateHasChanged();
    }

    private async Task ClearAttachments()
    {
        // Nulls every slot rather than shrinking the array, so later Any and Where checks see
        // empty slots.
        for (var i = 0; i < _loadedFiles.Count(); i++)
        {
            _loadedFiles[i] = null;
        }

        // Calls the page script function clearInput with "files", which must match the id given to
        // the InputFile and the label's for attribute in BuildTicketForm.
        await JsRuntime.InvokeVoidAsync("clearInput", "files");
        StateHasChanged();
    }

    /// <summary>
    /// Runs only after DataAnnotationsValidator accepts the model. A null result and an error
    /// result set different messages. On success, the model, category, counter and attachments are
    /// reset, a toast is shown and the page navigates to the created ticket.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        _errorMessage = string.Empty;

        // Only filled slots are sent, so the attachment list can be empty.
        var result = await SupportTicketClient.PostSupportTicketAsync(CreateTicketSubmission, _loadedFiles.Where(x => x != null).ToList());

        //If the object is null there was an error.
        if (result is null)
        {
            _errorMessage = "Failed to create support question.";
        }
        else if (result.IsError)
        {
            _errorMessage = result.Message!;
        }
        else
        {
            // A new model is needed because the category handler below writes into
            // CreateTicketSubmission. Replacing it first makes the reset apply to the fresh model.
            CreateTicketSubmission = new CreateTicketSubmission();

            //NOTE: Workaround (because of Loaded From DB) to call value changes after everything is loaded
            await HandleDescriptionQuestionCategoryOnChangeAsync(_ticketFormFieldItems.QuestionCategories.First().Value);

            _descriptionLength = 0;
            await HandleClearAttachments();

            var parameters = new Blazored.Toast.ToastParameters();
            parameters.Add("Message", "Question submitted successfully!");
            ToastService.ShowToast<SupportSuccessToast>(parameters);

            // Uses the Id of the created ticket returned in result.Data; the relative path
            // resolves against the app's base URI.
            Navigation.NavigateTo($"support/questions/{result.Data.Id}");
        }

        // Re-renders so a failure message set above appears under the form.
        StateHasChanged();
    }
}
