/*
 * Shows one support ticket, chosen by the route id, and lets the signed-in user reply to it with
 * up to three attachments and rate the help they got. OnInitializedAsync calls LoadTicketDetail,
 * which fetches the ticket through SupportTicketClient and either stores it in _ticketDetailItem
 * or navigates to the error page. BuildRenderTree shows a spinner until that field is set. After
 * that, the ticket's ResponseActions decide whether the reply form and the satisfaction survey
 * appear. Replies go through HandleValidReplySubmit, which sends the text plus the non-null
 * entries of _loadedFiles (filled by OnInputFileChange) and reloads the ticket on success, while
 * rating buttons call HandleValidSatisfactionRatingSubmitAsync. After later renders,
 * OnAfterRenderAsync can scroll once to the last reply when the query string asks for it.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SupportTicket;
using MineVik.Components.PageTitle;
using MineVik.Extensions;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Support;
using MineVik.Web.Shared.Helpers;
using Blazored.LocalStorage;
using Blazored.Toast;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using MineVik.Web.GaldaNo.Shared.Toast;
using System.Net.Http.Headers;
using MineVik.Web.GaldaNo.Shared.Support;

namespace MineVik.Web.GaldaNo.Pages.Support;

[Authorize(Roles = "local")]
[Route("/support/questions/{id:long}")]
public partial class TicketDetail : BaseGaldaNoAuthPage
{
    #region Inject Services
    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private ISupportService SupportService { get; set; }

    [Inject]
    private IToastService ToastService { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private ISupportTicketClient SupportTicketClient { get; set; }
    #endregion

    #region Properties  
    /// <summary>
    /// Filled from the {id:long} route segment. LoadTicketDetail uses it for the fetch and the
    /// markup shows it as the question number, while the reply and rating posts use
    /// _ticketDetailItem.Id instead.
    /// </summary>
    [Parameter]
    public long Id { get; set; }

    /// <summary>
    /// Read from the scrollToLastReply query-string key. Null or false leaves the page where it is;
    /// true makes OnAfterRenderAsync scroll once after the ticket content has been rendered.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public bool? scrollToLastReply { get; set; }

    /// <summary>
    /// Starts true so the spinner shows while loading. OnInitializedAsync clears it only after
    /// LoadTicketDetail has finished, whether or not that load succeeded.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    /// <summary>
    /// A fresh GUID per component instance gives the content section an id unique on the page,
    /// which the scrollToLastReplyInContainer JavaScript call uses to find it.
    /// </summary>
    private string _pageContentContainerId { get; } = $"{nameof(TicketDetail)}_{Guid.NewGuid()}";

    /// <summary>
    /// Stays null until a successful load. Every markup branch past the spinner dereferences it,
    /// which is why the spinner branch also checks for null.
    /// </summary>
    private TicketDetailItem _ticketDetailItem { get; set; }
    /// <summary>
    /// Model of the reply EditForm. It is replaced with a new instance after a successful post,
    /// which empties the text area because the text area's Value is bound to Body.
    /// </summary>
    public CreateReplySubmission CreateReplySubmission { get; set; } = new CreateReplySubmission();
    /// <summary>
    /// Three slots, matching the three-attachment limit; a null slot means no file, so rendering
    /// and posting both filter out nulls. OnInputFileChange can replace the array with a shorter
    /// one holding only the picked files.
    /// </summary>
    private IBrowserFile[] _loadedFiles = new IBrowserFile[3];
    private long _remainingFileSize { get; set; } = 20971520L;
    /// <summary>
    /// Each error string is rendered only when it is not blank, so resetting it to empty hides its
    /// message. _loadSurveyErrorMessage also decides whether the survey card may read
    /// SurveyQuestion.
    /// </summary>
    private string _replyErrorMessage { get; set; } = string.Empty;
    private string _loadSurveyErrorMessage { get; set; } = string.Empty;
    /// <summary>
    /// While true, the rating buttons are swapped for a spinner during the rating post.
    /// </summary>
    private bool _isSurveyLoading { get; set; }
    /// <summary>
    /// Set only after a successful rating post; once set, it hides the survey card for the rest of
    /// this page instance.
    /// </summary>
    private bool _submittedSatisfactionRating { get; set; }
    private string _satisfactionRatingErrorMessage { get; set; } = string.Empty;
    private string _attachmentErrorMessage { get; set; } = string.Empty;
    #endregion

    #region Lifecycle Events
    /// <summary>
    /// _isLoading is cleared here even when LoadTicketDetail navigated away. In that case
    /// _ticketDetailItem stays null and the spinner remains.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadTicketDetail();

        _isLoading = false;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Each builder call's first argument is a sequence number that Blazor's render-tree diffing
    /// uses to match output between renders. Each one must stay a fixed literal tied to its call,
    /// and loop bodies reuse the same numbers for every item. Open and Close calls must stay
    /// balanced; the bare CloseElement runs close elements that were opened earlier in the tree.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
        __builder.OpenComponent<DynamicPageTitle>(0);
        __builder.CloseComponent();
        // Spinner branch: covers both the initial load and a failed load, where _ticketDetailItem
        // is never assigned.
        if (_isLoading || _ticketDetailItem == null)
        {
            __builder.OpenElement(1, "div");
            __builder.AddAttribute(2, "class", "container");
            __builder.OpenComponent<MineVik.Components.Show.ShowLoading>(3);
            __builder.CloseComponent();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(4, "section");
            __builder.AddAttribute(5, "class", "page-title");
            // OnAfterRenderAsync passes this id to JavaScript, so the scroll can only find its
            // target once this branch has rendered.
            __builder.AddAttribute(6, "id", _pageContentContainerId);
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "container");
            __builder.OpenComponent<SupportTicketNav>(9);
            __builder.AddAttribute(10, "class", "mb-5");
            __builder.CloseComponent();
            __builder.AddMarkupContent(11, "\r\n\r\n            ");
            __builder.AddMarkupContent(12, "<h3 class=\"title mb-5\"><a href=\"support/questions\">&lt;&nbsp;</a> Question Details\r\n            </h3>\r\n\r\n            ");
            __builder.OpenElement(13, "div");
            __builder.AddAttribute(14, "class", "card support-card mb-5");
            __builder.OpenElement(15, "div");
            __builder.AddAttribute(16, "class", "row g-0 p-4");
            __builder.OpenElement(17, "div");
            __builder.AddAttribute(18, "class", "col");
            __builder.AddMarkupContent(19, "<h3 class=\"text-dark text-center mt-2 mb-3 fw-bold fs-16px fs-md-24px lh-19_0px lh-28_0px\">Answers Tracker</h3>\r\n                        ");
            __builder.OpenComponent<SupportAnswerTracker>(20);
            __builder.AddAttribute(21, "class", "mb-3");
            __builder.AddAttribute(22, "Status", _ticketDetailItem.Status);
            __builder.CloseComponent();
            __builder.AddMarkupContent(23, "\r\n                        ");
            __builder.OpenElement(24, "div");
            __builder.AddAttribute(25, "class", "row mb-5");
            __builder.OpenElement(26, "div");
            __builder.AddAttribute(27, "class", "col d-flex justify-content-between align-items-baseline");
            __builder.OpenElement(28, "span");
            __builder.AddAttribute(29, "class", "text-dark fw-bold fw-bold fs-16px fs-md-24px lh-19_0px lh-28_0px");
            __builder.AddContent(30, "Question #");
            __builder.AddContent(31, Id);
            __builder.CloseElement();
            __builder.AddMarkupContent(32, "\r\n                                ");
            __builder.OpenElement(33, "span");
            __builder.AddAttribute(34, "class", "text-dark fs-13px fs-md-20px lh-17_0px lh-md-26px");
            __builder.AddMarkupContent(35, "<strong>Category:</strong> ");
            __builder.AddContent(36, _ticketDetailItem.Category);
            __builder.CloseElement();
            __builder.AddMarkupContent(37, "\r\n                                ");
            __builder.OpenElement(38, "span");
            __builder.AddAttribute(39, "class", "text-dark fs-13px fs-md-20px lh-17_0px lh-md-26px");
            __builder.AddMarkupContent(40, "<strong>Last Updated:</strong> ");
            // UtcUpdatedAt is converted to the zone TimeZoneInfo.Local reports before formatting
            // as month-day-year, so the shown date depends on that zone.
            __builder.AddContent(41, DateTimeExtensions.ConvertFromUtc(_ticketDetailItem.UtcUpdatedAt, TimeZoneInfo.Local).ToString("MM-dd-yyyy"));
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(42, "\r\n\r\n                ");
            __builder.OpenElement(43, "div");
            __builder.AddAttribute(44, "class", "row g-0 p-4 bg-very-very-light-gray");
            __builder.OpenElement(45, "div");
            __builder.AddAttribute(46, "class", "col");
            __builder.OpenElement(47, "div");
            __builder.AddAttribute(48, "class", "row");
            __builder.OpenElement(49, "div");
            __builder.AddAttribute(50, "class", "col");
            __builder.AddMarkupContent(51, "<h3 class=\"text-dark text-center mb-4 fw-bold fs-16px fs-md-24px lh-19_0px lh-md-28_0px\">Message Log</h3>\r\n                                ");
            // The ticket's own description comes first and is always labelled as from You. Each
            // conversation item follows in the order the list holds them.
            __builder.OpenComponent<SupportMessageLogEntry>(52);
            __builder.AddAttribute(53, "From", "You");
            __builder.AddAttribute(54, "Body", _ticketDetailItem.Description);
            __builder.AddAttribute(55, "UtcCreatedAt", _ticketDetailItem.UtcCreatedAt);
            __builder.AddAttribute(56, "Attachments", _ticketDetailItem.Attachments);
            __builder.CloseComponent();
            foreach (ConversationItem conversation in _ticketDetailItem.Conversations)
            {
                __builder.OpenComponent<SupportMessageLogEntry>(57);
                __builder.AddAttribute(58, "From", conversation.From);
                __builder.AddAttribute(59, "Body", conversation.Body);
                __builder.AddAttribute(60, "UtcCreatedAt", conversation.UtcCreatedAt);
                __builder.AddAttribute(61, "Attachments", conversation.Attachments);
                __builder.CloseComponent();
            }
            __builder.CloseElement();
            __builder.CloseElement();
            // Only the exact string Closed adds the start-new-question prompt; the comparison is
            // case-sensitive.
            if (_ticketDetailItem.Status == "Closed")
            {
                __builder.AddMarkupContent(62, "<div class=\"row mb-4\"><div class=\"col\"><div class=\"card card-body support-ticket-detail-sub-card p-4 d-lg-flex justify-content-lg-between flex-lg-row align-items-lg-center\"><div><p class=\"text-dark fw-bold fs-13px fs-md-20px lh-17_0px lh-md-26_0px mb-3 mb-lg-0\">If you have any further questions, please start a new question.</p></div>\r\n                                        <div><a href=\"support/questions/new\" class=\"fw-bold text-blue-3 fs-12px fs-md-18px lh-19_0px lh-28_0px\">Start New Question&nbsp;&gt;</a></div></div></div></div>");
            }
            // ResponseActions controls the interactive parts: reply adds this form and survey adds
            // the rating card further down. Both can appear together.
            if (_ticketDetailItem.ResponseActions.Contains("reply"))
            {
                __builder.OpenComponent<EditForm>(63);
                __builder.AddAttribute(64, "Model", CreateReplySubmission);
                // EditForm calls HandleValidReplySubmit only after the DataAnnotationsValidator
                // inside the form finds CreateReplySubmission valid, so the rules come from that
                // model's attributes.
                __builder.AddAttribute(65, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidReplySubmit));
                __builder.AddAttribute(66, "class", "d-block mt-3 text-dark");
                __builder.AddAttribute(67, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) =>
                {
                    __builder2.OpenElement(68, "div");
                    __builder2.AddAttribute(69, "class", "row");
                    __builder2.OpenElement(70, "div");
                    __builder2.AddAttribute(71, "class", "col");
                    __builder2.OpenElement(72, "div");
                    __builder2.AddAttribute(73, "class", "card card-body support-ticket-detail-sub-card p-4");
                    __builder2.AddMarkupContent(74, "<h3 class=\"text-dark mb-3 fw-bold fs-15px fs-md-22px lh-19_0px lh-md-28_0px\">Reply</h3>\r\n                                            ");
                    __builder2.AddMarkupContent(75, "<p class=\"text-danger fs-13px fs-md-20px lh-17_0px lh-md-26px mb-3\">Question will remain active for 10 days. If you need additional help, you will be able to submit a new question.</p>\r\n                                            ");
                    __builder2.OpenComponent<InputTextArea>(76);
                    __builder2.AddAttribute(77, "type", "text");
                    __builder2.AddAttribute(78, "id", "Body");
                    // oninput fires per keystroke and only updates the character counter. Body
                    // itself is updated through the ValueChanged binding below.
                    __builder2.AddAttribute(79, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, async (ChangeEventArgs args) =>
                    {
                        HandleReplyBodyTextBoxChange(args);
                    }));
                    __builder2.AddAttribute(80, "class", "form-control support-reply-input text-dark fs-11px fs-md-16px lh-17_0px lh-md-26px mb-2");
                    __builder2.AddAttribute(81, "placeholder", "Type something...");
                    __builder2.AddAttribute(82, "Value", CreateReplySubmission.Body);
                    __builder2.AddAttribute(83, "ValueChanged", EventCallback.Factory.Create<string>(this, (__value) =>
                    {
                        CreateReplySubmission.Body = __value;
                    }));
                    __builder2.AddAttribute(84, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => CreateReplySubmission.Body));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(85, "\r\n                                            ");
                    __builder2.OpenElement(86, "div");
                    __builder2.AddAttribute(87, "class", "row");
                    __builder2.OpenElement(88, "div");
                    __builder2.AddAttribute(89, "class", "col-12 col-md-4 order-1 order-md-2");
                    __builder2.OpenElement(90, "div");
                    __builder2.AddAttribute(91, "class", "d-flex justify-content-md-end mb-2");
                    __builder2.OpenElement(92, "p");
                    __builder2.AddAttribute(93, "class", "text-dark mb-1");
                    __builder2.AddContent(94, "Character Count: ");
                    // The 500 here is display text; this code does not stop a longer reply, and
                    // whether one is accepted depends on the model's validation.
                    __builder2.AddContent(95, _replyBodyLength);
                    __builder2.AddContent(96, "/");
                    __builder2.AddContent(97, 500);
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(98, "\r\n                                                ");
                    __builder2.OpenElement(99, "div");
                    __builder2.AddAttribute(100, "class", "col-12 col-md-8 order-2 order-md-1");
                    __builder2.OpenComponent<ValidationMessage<string>>(101);
                    __builder2.AddAttribute(102, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => CreateReplySubmission.Body));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(103, "\r\n\r\n                                            ");
                    __builder2.OpenElement(104, "div");
                    __builder2.AddAttribute(105, "class", "form-group mt-2 mb-3");
                    __builder2.OpenElement(106, "label");
                    __builder2.AddAttribute(107, "for", "files");
                    __builder2.AddAttribute(108, "class", "text-blue-3 fw-bold fs-12px fs-md-18px lh-21_0px lh-md-32_0px support-hidden-file-input-label p-");
                    __builder2.AddMarkupContent(109, "<img src=\"assets/shared/images/support-icons/attachment-paperclip.png\" class=\"support-attachment-icon p-1\">\r\n                                                    Attachment\r\n                                                    ");
                    __builder2.OpenComponent<InputFile>(110);
                    __builder2.AddAttribute(111, "id", "files");
                    __builder2.AddAttribute(112, "multiple", true);
                    __builder2.AddAttribute(113, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, async (InputFileChangeEventArgs e) =>
                    {
                        await OnInputFileChange(e);
                    }));
                    // Clicking the file input clears the current selection first, so picking files
                    // replaces the earlier set instead of adding to it.
                    __builder2.AddAttribute(114, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
                    {
                        await ClearAttachments();
                    }));
                    __builder2.AddAttribute(115, "class", "form-control support-hidden-file-input text-bold");
                    // accept lists the MIME type keys of SupportFileUploadMimeTypeToFileExtension,
                    // while the text below lists every extension from its values. Both read the
                    // same map, so they stay in step.
                    __builder2.AddAttribute(116, "accept", string.Join(", ", ConstantsLite.SupportFileUploadMimeTypeToFileExtension.Keys));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(117, "\r\n\r\n                                                ");
                    __builder2.OpenElement(118, "p");
                    __builder2.AddAttribute(119, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
                    __builder2.AddContent(120, "Accepted file types: ");
                    __builder2.AddContent(121, string.Join(", ", ConstantsLite.SupportFileUploadMimeTypeToFileExtension.Select(x => string.Join(", ", (System.Collections.Generic.IEnumerable<string>)x.Value))));
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(122, "\r\n                                                ");
                    __builder2.OpenElement(123, "p");
                    __builder2.AddAttribute(124, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
                    __builder2.AddContent(125, "Max combined attachment size: ");
                    // This is the same 20,971,520-byte (20 × 1024 × 1024) limit that
                    // OnInputFileChange checks. Changing one without the other makes the text and
                    // the check disagree.
                    __builder2.AddContent(126, 20971520L.BytesToString());
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(127, "\r\n                                                ");
                    __builder2.OpenElement(128, "p");
                    __builder2.AddAttribute(129, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-4");
                    __builder2.AddContent(130, "Max number of attachments ");
                    __builder2.AddContent(131, 3);
                    __builder2.CloseElement();

                    if (!string.IsNullOrWhiteSpace(_attachmentErrorMessage))
                    {
                        __builder2.OpenElement(132, "p");
                        __builder2.AddAttribute(133, "class", "text-danger");
                        __builder2.AddContent(134, _attachmentErrorMessage);
                        __builder2.CloseElement();
                    }

                    // Lists only the filled slots. The Clear button appears only when at least one
                    // file is held.
                    if (_loadedFiles.Any(x => x != null))
                    {
                        foreach (IBrowserFile file in _loadedFiles.Where(x => x != null))
                        {
                            __builder2.OpenElement(135, "p");
                            __builder2.AddAttribute(136, "class", "text-dark fs-9px fs-md-14px lh-13_0px lh-md-19px mb-1");
                            __builder2.AddMarkupContent(137, "<img src=\"assets/shared/images/support-icons/attachment-paperclip.png\" class=\"support-attachment-icon p-1\">\r\n                                                                ");
                            __builder2.AddContent(138, file.Name);
                            __builder2.AddContent(139, " (");
                            __builder2.AddContent(140, file.Size.BytesToString());
                            __builder2.AddMarkupContent(141, ")\r\n                                                            ");
                            __builder2.CloseElement();
                        }
                        __builder2.OpenElement(142, "button");
                        __builder2.AddAttribute(143, "class", "btn btn-outline-dark p-1 fs-9px fs-md-14px lh-13_0px lh-md-19px mb-4");
                        __builder2.AddAttribute(144, "type", "button");
                        __builder2.AddAttribute(145, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleClearAttachments));
                        __builder2.AddContent(146, "Clear");
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();

                    if (!string.IsNullOrWhiteSpace(_replyErrorMessage))
                    {
                        __builder2.OpenElement(147, "p");
                        __builder2.AddAttribute(148, "class", "text-danger fs-13px fs-md-20px lh-17_0px lh-md-26px");
                        __builder2.AddContent(149, _replyErrorMessage);
                        __builder2.CloseElement();
                    }
                    __builder2.OpenComponent<DataAnnotationsValidator>(150);
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(151, "\r\n\r\n                                            ");
                    __builder2.AddMarkupContent(152, "<div class=\"d-flex align-items-center mt-4\"><button class=\"btn btn-blue-arrow\" type=\"submit\">\r\n                                                    SEND\r\n                                                    <span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span></button></div>");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }));
                __builder.CloseComponent();
            }
            // The survey card needs no load error and no rating submitted yet. LoadTicketDetail
            // leaves the error empty only when SurveyQuestion is non-null, so SurveyQuestion is
            // safe to read inside. With a load error, the message is shown in place of the card.
            if (_ticketDetailItem.ResponseActions.Contains("survey"))
            {
                if (string.IsNullOrEmpty(_loadSurveyErrorMessage))
                {
                    if (!_submittedSatisfactionRating)
                    {
                        __builder.OpenElement(153, "div");
                        __builder.AddAttribute(154, "class", "row mb-3");
                        __builder.OpenElement(155, "div");
                        __builder.AddAttribute(156, "class", "col");
                        __builder.OpenElement(157, "div");
                        __builder.AddAttribute(158, "class", "card card-body support-ticket-detail-sub-card p-4 d-lg-flex justify-content-lg-between align-items-lg-center flex-lg-row");
                        __builder.OpenElement(159, "div");
                        __builder.AddAttribute(160, "class", "mb-3 mb-md-0");
                        __builder.OpenElement(161, "p");
                        __builder.AddAttribute(162, "class", "text-dark fw-bold fs-13px fs-md-19px lh-17_0px lh-md-26_0px mb-0");
                        __builder.AddContent(163, _ticketDetailItem.SurveyQuestion.Question);
                        __builder.CloseElement();
                        __builder.CloseElement();

                        if (_isSurveyLoading)
                        {
                            __builder.OpenElement(164, "div");
                            __builder.OpenComponent<MineVik.Components.Show.ShowLoading>(165);
                            __builder.CloseComponent();
                            __builder.CloseElement();
                        }
                        else
                        {
                            __builder.OpenElement(166, "div");
                            // ratingOption is copied into a per-iteration local before the lambda
                            // captures it, so each button submits its own option rather than one
                            // read through i when clicked. Value must parse as an int or the click
                            // handler throws.
                            for (int i = 0; i < _ticketDetailItem.SurveyQuestion.RatingOptions.Count(); ++i)
                            {
                                var ratingOption = _ticketDetailItem.SurveyQuestion.RatingOptions[i];
                                __builder.OpenElement(167, "button");
                                __builder.AddAttribute(168, "class", "btn");
                                __builder.AddAttribute(169, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async (MouseEventArgs e) =>
                                {
                                    await HandleValidSatisfactionRatingSubmitAsync(int.Parse(ratingOption.Value));
                                }));
                                __builder.OpenElement(170, "img");
                                __builder.AddAttribute(171, "class", "support-satisfaction-rating-button-icon");
                                __builder.AddAttribute(172, "src", ratingOption.IconUrl);
                                __builder.CloseElement();
                                __builder.CloseElement();
                            }

                            if (!string.IsNullOrWhiteSpace(_satisfactionRatingErrorMessage))
                            {
                                __builder.OpenElement(173, "p");
                                __builder.AddAttribute(174, "class", "text-danger");
                                __builder.AddContent(175, _satisfactionRatingErrorMessage);
                                __builder.CloseElement();
                            }
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
                else
                {
                    __builder.OpenElement(176, "p");
                    __builder.AddAttribute(177, "class", "text-danger");
                    __builder.AddContent(178, _loadSurveyErrorMessage);
                    __builder.CloseElement();
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Runs on the first load and again after each successful reply. The unread-indicator refresh
    /// is triggered after the fetch whether or not the fetch succeeded. A null result or one
    /// flagged IsError sends the user to the error route, with the URL-encoded message under query
    /// key m.
    /// </summary>
    private async Task LoadTicketDetail()
    {
        var ticketDetailResult = await SupportTicketClient.GetSupportTicketAsync(Id);
        await SupportService.TriggerRefreshUnreadTicketIndicatorsAsync();
        if (ticketDetailResult != null && !ticketDetailResult.IsError)
        {
            _ticketDetailItem = ticketDetailResult.Data;

            // Setting or clearing the message here keeps the survey branch from reading
            // SurveyQuestion when it is null. The reset to empty matters on reloads after a reply,
            // when an earlier load may have set the message.
            if (ticketDetailResult.Data.SurveyQuestion == null)
            {
                _loadSurveyErrorMessage = "Failed to load survey.";
            }
            else
            {
                _loadSurveyErrorMessage = string.Empty;
            }
        }
        else
        {
            Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", $"Failed to load support question {Id}."));
        }
    }

    private int GetDefaultSurveyRating() => int.Parse(_ticketDetailItem.SurveyQuestion.RatingOptions.FirstOrDefault(x => x.IsSelected)?.Value ?? "0");              

    /// <summary>
    /// Runs when the user picks files. The count is checked first because GetMultipleFiles throws
    /// when more files are picked than its maximum, here 3. Files are then kept only if their
    /// combined size is at most 20,971,520 bytes, and a total exactly at the limit is accepted.
    /// Example: 8 MiB + 8 MiB + 5 MiB = 21 MiB, over the limit, so all three are dropped and the
    /// plural message shows; a single 25 MiB file gets the singular message.
    /// </summary>
    private async Task OnInputFileChange(InputFileChangeEventArgs e)
    {
        // Clearing first means a successful pick removes an earlier error message.
        _attachmentErrorMessage = string.Empty;

        if (e.FileCount > 3)
        {
            await ClearAttachments();
            _attachmentErrorMessage = $"Attachments not added. Please upload no more than {3} attachments.";
            return;
        }

        var browserFiles = e.GetMultipleFiles(3);
        var fileByteCountCombined = browserFiles.Sum(x => x.Size);

        if (20971520L >= fileByteCountCombined)
        {
            // The picked set replaces the array rather than filling its empty slots, so the array
            // can become shorter than three.
            _loadedFiles = browserFiles.ToArray();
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

        StateHasChanged();
    }

    /// <summary>
    /// Used by the Clear button and after a successful reply.
    /// </summary>
    private async Task HandleClearAttachments()
    {
        await ClearAttachments();
        StateHasChanged();
    }

    /// <summary>
    /// Nulls each slot of the current array, whatever its length. It then calls the clearInput
    /// JavaScript function with files, the id given to the InputFile above, so the browser input
    /// and _loadedFiles are reset together.
    /// </summary>
    private async Task ClearAttachments()
    {
        for (int i = 0; i < _loadedFiles.Count(); i++)
        {
            _loadedFiles[i] = null;
        }

        await JsRuntime.InvokeVoidAsync("clearInput", "files");
        StateHasChanged();
    }

    /// <summary>
    /// Sends the reply with only the non-null attachments. A null response gets a generic message,
    /// and an error response shows the server's Message. In both failure cases the typed text and
    /// files stay, so the user can retry. On success the model, counter and attachments are reset
    /// and the ticket is reloaded so the new message, status and response actions show.
    /// </summary>
    private async Task HandleValidReplySubmit()
    {
        _replyErrorMessage = string.Empty;
        var apiResponse = await SupportTicketClient.PostSupportTicketReply(_ticketDetailItem.Id, CreateReplySubmission, _loadedFiles.Where(x => x != null).ToList());

        if (apiResponse == null)
        {
            _replyErrorMessage = "Failed to create question reply.";
        }
        else if (apiResponse.IsError)
        {
            _replyErrorMessage = apiResponse.Message;
        }
        else
        {
            CreateReplySubmission = new CreateReplySubmission();
            _replyBodyLength = 0;
            await HandleClearAttachments();

            await LoadTicketDetail();
        }

        StateHasChanged();
    }

    /// <summary>
    /// Called by a rating button with that option's parsed value. Blazor renders when an async
    /// event handler first awaits, so setting _isSurveyLoading before the post shows the spinner
    /// during it. The flag is reset on every path before the final render. Success hides the card
    /// and shows a toast; failure keeps the buttons and shows the error below them.
    /// </summary>
    private async Task HandleValidSatisfactionRatingSubmitAsync(int rating)
    {
        _isSurveyLoading = true;
        _satisfactionRatingErrorMessage = string.Empty;

        var createSatisfactionRatingSubmission = new CreateSatisfactionRatingSubmission
        {
            Rating = rating
        };

        var apiResponse = await SupportTicketClient.PostSupportTicketSatisfactionRating(_ticketDetailItem.Id, createSatisfactionRatingSubmission);

        if (apiResponse == null)
        {
            _satisfactionRatingErrorMessage = "Failed to create support question satisfaction rating.";
        }
        else if (apiResponse.IsError)
        {
            _satisfactionRatingErrorMessage = apiResponse.Message;
        }
        else
        {
            _submittedSatisfactionRating = true;

            ToastParameters parameters = new ToastParameters();
            parameters.Add(nameof(SupportSuccessToast.Message), "Thank you for rating us!");

            ToastService.ShowToast<SupportSuccessToast>(parameters);
            _replyBodyLength = 0;
        }

        _isSurveyLoading = false;

        StateHasChanged();
    }

    private int _replyBodyLength = 0;
    /// <summary>
    /// A null value counts as zero. Otherwise the count is the string's Length in UTF-16 code
    /// units, so some characters, such as many emoji, count as two.
    /// </summary>
    private async Task HandleReplyBodyTextBoxChange(ChangeEventArgs e) => _replyBodyLength = e.Value != null ? ((string)e.Value).Length : 0;

    /// <summary>
    /// Limits the scroll to once per page instance, even though OnAfterRenderAsync runs after every
    /// render.
    /// </summary>
    private bool _hasScrolled { get; set; }

    /// <summary>
    /// First renders are skipped because the section with _pageContentContainerId is emitted only
    /// after the ticket loads. On later renders the page scrolls once when scrollToLastReply is
    /// true.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender)
        {
            if (scrollToLastReply.HasValue)
            {
                if (scrollToLastReply.Value && !_hasScrolled)
                {
                    _hasScrolled = true;
                    await JsRuntime.InvokeVoidAsync("scrollToLastReplyInContainer", _pageContentContainerId);
                }
            }
        }
    }
    #endregion
}
