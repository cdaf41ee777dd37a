/*
 * Renders a profile-confirmation page where the user checks their details and opts in to SMS
 * before going on to qualification. OnInitializedAsync loads the channel settings and the cascaded
 * user info. It picks which submission model the form binds to, and sets the loading and error
 * state that BuildRenderTree branches on. The render tree is built by hand: a header, then a
 * loading indicator, an error, or a two-column row with a read-only profile summary and the edit
 * form. On a valid submit, HandleValidSubmit posts the fields and shows server validation errors
 * on the form; on success it refreshes the profile and navigates to the qualification start page.
 */
using MineVik.Services.HttpClients;
using Microsoft.AspNetCore.Components;
using MineVik.Api.Models;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Sync;
using Microsoft.AspNetCore.Authorization;
using MineVik.Components;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Web.GaldaNo.Shared.Layouts;
using MineVik.Web.GaldaNo.Models;
using System.Linq.Expressions;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/register")]
    [Layout(typeof(EmptyAuthLayout))]
    public class Register : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Cascaded task that supplies the signed-in user's info; OnInitializedAsync awaits it
        /// after the channel settings call.
        /// </summary>
        [CascadingParameter] private Task<MyInfoItem> _myInfoItemTask { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private ISyncService SyncService { get; set; }
        [Inject] private IChannelClient ChannelClient { get; set; }
        [Inject] private ISiteUserClient SiteUserClient { get; set; }

        /// <summary>
        /// Starts true so that any render before OnInitializedAsync finishes shows the loading
        /// component instead of reading a null _myInfoItem.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        private MyInfoItem _myInfoItem { get; set; }
        private bool _allowPersonalEmail { get; set; }
        /// <summary>
        /// Default instance so the form always has a model; OnInitializedAsync replaces it with
        /// either this base type or the derived email-requiring type, depending on the channel
        /// setting.
        /// </summary>
        public MyInfoSubmission MyInfoSubmission { get; set; } = new MyInfoSubmission();
        /// <summary>
        /// Held as MarkupString, so whatever is assigned is rendered as raw HTML, not escaped text.
        /// </summary>
        private MarkupString _serverErrorMessage { get; set; }
        private string _supportEmailAddress { get; set; }
        /// <summary>
        /// HTML form of the support contact, rendered as the anchor text, while
        /// _supportEmailAddress builds the mailto href.
        /// </summary>
        private string _supportEmailAddressHtmlRich { get; set; }
        private string _loadingErrorMessage { get; set; }
        /// <summary>
        /// Overwritten by the component reference capture in BuildFormFields, so HandleValidSubmit
        /// calls DisplayErrors on the instance that is actually in the render tree.
        /// </summary>
        ServerCustomValidation _serverCustomValidation { get; set; } = new ServerCustomValidation();
        /// <summary>
        /// True only when the server's validation response has a single error keyed by an empty
        /// string, i.e. an error on the whole model rather than on one field.
        /// </summary>
        private bool _registerValidationSummaryVisible { get; set; }

        /// <summary>
        /// Each call site uses a fixed sequence number so the renderer can diff frames between
        /// renders; the alternative branches use distinct numbers so switching state replaces the
        /// content instead of patching it.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "<header class=\"header-area pt-3\"><div class=\"header-bottom\"><div class=\"sm-container\"><nav class=\"navbar navbar-expand-lg\"><a class=\"navbar-brand\"><img src=\"assets/inflight/images/JALVILIA_Cash_Logo.png\" alt=\"JALVILIA Cash Logo\"></a></nav></div></div></header>");

            builder.OpenElement(2, "section");
            builder.AddAttribute(3, "class", "pt-5");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "sm-container text-18");
            builder.AddMarkupContent(6, "<div class=\"section-title mb-4\"><h2 class=\"title\">MY PROFILE</h2></div>");

            // Error text is only considered once loading is done, and the content branch runs only
            // when neither applies.
            if (_isLoading)
            {
                builder.OpenComponent<ShowLoading>(7);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrWhiteSpace(_loadingErrorMessage))
            {
                builder.OpenComponent<ShowError>(8);
                builder.AddAttribute(9, "ErrorMessage", _loadingErrorMessage);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "row");
                // Both helpers open a region at the given sequence, so their inner numbers can
                // restart at 0 without colliding with the numbers used here.
                BuildProfileSummary(builder, 12);
                BuildRegistrationForm(builder, 13);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Dereferences _myInfoItem without a null check; this is reachable only after
        /// OnInitializedAsync took its success branch, which requires _myInfoItem to be non-null.
        /// </summary>
        private void BuildProfileSummary(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-6 d-flex");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "text-info-wrap text-center w-100 section-title");

            builder.OpenElement(4, "h2");
            builder.AddAttribute(5, "class", "title mb-5");
            // First and last name are shown on separate lines, split by a <br>.
            builder.AddContent(6, _myInfoItem.FirstName);
            builder.AddMarkupContent(7, "<br>");
            builder.AddContent(8, _myInfoItem.LastName);
            builder.CloseElement();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mb-4");
            builder.AddMarkupContent(11, "<small>Employee ID</small>");
            builder.OpenElement(12, "h6");
            builder.AddAttribute(13, "class", "text-18 text-dark text-bold");
            builder.AddContent(14, _myInfoItem.EmployeeNumber);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "mb-4");
            builder.AddMarkupContent(17, "<small>Base</small>");
            builder.OpenElement(18, "h6");
            builder.AddAttribute(19, "class", "text-18 text-dark text-bold");
            builder.AddContent(20, _myInfoItem.HubName);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.CloseRegion();
        }

        private void BuildRegistrationForm(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-lg-6 mb-5");

            builder.OpenElement(2, "p");
            // The two alternative texts use sequences 3 and 4, so the diff treats them as
            // different content when _allowPersonalEmail changes.
            if (_allowPersonalEmail)
            {
                builder.AddMarkupContent(3, "Verify and/or change your profile information. We recommend an email that you regularly use, and can be a personal email address or company email address. If there are any issues, please contact ");
            }
            else
            {
                builder.AddMarkupContent(4, "Verify and/or change your profile information. If there are any issues, please contact ");
            }
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "href", "mailto:" + _supportEmailAddress);
            // Cast to MarkupString so the <strong> tag renders as HTML rather than as literal
            // text.
            builder.AddContent(7, (MarkupString)_supportEmailAddressHtmlRich);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenComponent<EditForm>(8);
            builder.AddAttribute(9, "Model", MyInfoSubmission);
            // Invoked only after every validator attached to the form's EditContext passes.
            builder.AddAttribute(10, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            builder.AddAttribute(11, "class", "d-block mt-3 text-dark");
            // The EditContext argument is ignored; the form's context reaches the validators and
            // inputs inside BuildFormFields because EditForm cascades it.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormFields));
            builder.CloseComponent();

            builder.CloseElement();

            builder.CloseRegion();
        }

        private void BuildFormFields(RenderTreeBuilder builder)
        {
            // Hooks data-annotation validation into the cascaded EditContext;
            // ServerCustomValidation adds errors returned by the API on top of it.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ServerCustomValidation>(1);
            builder.AddComponentReferenceCapture(2, value => _serverCustomValidation = (ServerCustomValidation)value);
            builder.CloseComponent();
            // Field-level messages already appear beside each input through ValidationMessage; the
            // summary is shown only for model-level server errors.
            if (_registerValidationSummaryVisible)
            {
                builder.OpenComponent<ValidationSummary>(35);
                builder.CloseComponent();
            }

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "form-group mb-3");
            // With personal email allowed, the user edits and confirms an email address. Otherwise
            // the current address is shown as read-only text, and OnInitializedAsync does not set
            // MyInfoSubmission.EmailAddress.
            if (_allowPersonalEmail)
            {
                builder.AddMarkupContent(5, "<label for=\"EmailAddress\" class=\"form-label mb-0 text-blue-1\">Preferred email</label>");
                AddTextInput(builder, 6, "EmailAddress", MyInfoSubmission.EmailAddress, value => MyInfoSubmission.EmailAddress = value, () => MyInfoSubmission.EmailAddress, true);
            }
            else
            {
                builder.AddMarkupContent(7, "<label for class=\"form-label mb-0 text-blue-1\">Email</label>");
                builder.OpenElement(8, "p");
                // Null-conditional, so a missing user info renders an empty paragraph rather than
                // throwing.
                builder.AddContent(9, _myInfoItem?.EmailAddress);
                builder.CloseElement();
            }
            builder.CloseElement();

            if (_allowPersonalEmail)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "form-group mb-3");
                builder.AddMarkupContent(12, "<label for=\"ConfirmEmailAddress\" class=\"form-label mb-0\">Confirm preferred email</label>");
                AddTextInput(builder, 13, "ConfirmEmailAddress", MyInfoSubmission.ConfirmEmailAddress, value => MyInfoSubmission.ConfirmEmailAddress = value, () => MyInfoSubmission.ConfirmEmailAddress, true);
                builder.CloseElement();
            }

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "form-group mb-3");
            builder.AddMarkupContent(16, "<label for=\"PhoneNumber\" class=\"form-label mb-0\">Cellphone</label>");
            AddTextInput(builder, 17, "PhoneNumber", MyInfoSubmission.PhoneNumber, value => MyInfoSubmission.PhoneNumber = value, () => MyInfoSubmission.PhoneNumber, false);
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "form-check");
            builder.OpenComponent<InputCheckbox>(20);
            builder.AddAttribute(21, "class", "form-check-input");
            builder.AddAttribute(22, "type", "checkbox");
            builder.AddAttribute(23, "id", "smsCheck");
            // Value, ValueChanged and ValueExpression together form the two-way binding; the
            // expression lets the EditContext identify the SMS field.
            builder.AddAttribute(24, "Value", MyInfoSubmission.SMS);
            builder.AddAttribute(25, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => MyInfoSubmission.SMS = value));
            builder.AddAttribute(26, "ValueExpression", (Expression<Func<bool>>)(() => MyInfoSubmission.SMS));
            builder.CloseComponent();
            builder.AddMarkupContent(27, "<label class=\"form-check-label text-bold\" for=\"smsCheck\">SMS  |  Opt-in to receive text messages</label><p>Message and data rates may apply.</p>");
            builder.CloseElement();

            // A submit-type button, so clicking it makes the EditForm validate and then call
            // HandleValidSubmit.
            builder.AddMarkupContent(28, "<div class=\"d-flex align-items-end mt-5\"><button class=\"btn btn-blue-arrow ms-auto\" type=\"submit\">QUALIFY NOW <span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span></button></div>");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "form-check");
            builder.AddMarkupContent(31, "<br>");
            builder.OpenElement(32, "p");
            builder.AddAttribute(33, "class", "text-danger");
            // Renders nothing while _serverErrorMessage is still default; HandleValidSubmit sets
            // it for failures that are not parseable 400 responses.
            builder.AddContent(34, _serverErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Emits an InputText and its ValidationMessage bound to the same expression, so messages
        /// for that field appear right under it. The region lets callers place it at any sequence
        /// (6, 13, 17) without clashing.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string id, string value, Action<string> setValue, Expression<Func<string>> valueExpression, bool autocompleteOff)
        {
            builder.OpenRegion(sequence);

            builder.OpenComponent<InputText>(0);
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "id", id);
            builder.AddAttribute(3, "class", "form-control text-bold");
            // Callers pass true only for the two email fields, turning off browser autocomplete
            // there.
            if (autocompleteOff)
            {
                builder.AddAttribute(4, "autocomplete", "off");
            }
            builder.AddAttribute(5, "Value", value);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            // InputBase components throw if ValueExpression is missing, and validation uses it to
            // name the field, so it must match the property that setValue writes.
            builder.AddAttribute(7, "ValueExpression", valueExpression);
            builder.CloseComponent();

            builder.OpenComponent<ValidationMessage<string>>(8);
            // Same expression as the input, so the message shows errors recorded for exactly that
            // field.
            builder.AddAttribute(9, "For", valueExpression);
            builder.CloseComponent();

            builder.CloseRegion();
        }

        /// <summary>
        /// The page renders content only when the settings result is non-null and not an error, and
        /// the user info is non-null; every other case sets the loading error message. _isLoading
        /// is cleared on both paths.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var channelSettingResult = await ChannelClient.GetChannelSettingsItem();
            _myInfoItem = await _myInfoItemTask;

            if (channelSettingResult != null && !channelSettingResult.IsError && _myInfoItem != null)
            {
                // Data is read whenever IsError is false; this setting decides the form's model
                // type and which email UI is rendered.
                _allowPersonalEmail = channelSettingResult.Data.AllowPersonalEmail;
                if(_allowPersonalEmail )
                {
                    // Both email fields are prefilled with the current address, so an unchanged
                    // form starts with matching email and confirmation values.
                    MyInfoSubmission = new MyInfoInflightTicketSubmissionRequireEmail
                    {
                        EmailAddress = _myInfoItem?.EmailAddress,
                        ConfirmEmailAddress = _myInfoItem?.EmailAddress,
                        PhoneNumber = _myInfoItem?.PhoneNumber,
                        SMS = _myInfoItem?.SMS == true
                    };
                }
                else
                {
                    MyInfoSubmission = new MyInfoSubmission
                    {
                        PhoneNumber = _myInfoItem?.PhoneNumber,
                        SMS = _myInfoItem?.SMS == true
                    };
                }

                if(_myInfoItem.ChannelName == "Ticket")
                {
                    _supportEmailAddress = "here";
                    _supportEmailAddressHtmlRich = $"<strong>here</strong>";
                }
                else
                {
                    _supportEmailAddress = "here";
                    _supportEmailAddressHtmlRich = $"<strong>here</strong>";
                }

                _myInfoItem = await _myInfoItemTask;
            }
            else
            {
                // BuildRenderTree shows this through ShowError instead of the form.
                _loadingErrorMessage = "Failed to load registration form";
            }

            _isLoading = false;
        }

        /// <summary>
        /// Copies the three bound fields into an API request; when personal email is not allowed,
        /// EmailAddress is whatever the base model holds, since OnInitializedAsync did not set it.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            var request = new MineVik.Api.Models.Registration.RegistrationSubmission()
            {
                EmailAddress = MyInfoSubmission.EmailAddress,
                PhoneNumber = MyInfoSubmission.PhoneNumber,
                SMS = MyInfoSubmission.SMS
            };
            var response = await SiteUserClient.PostRegistrationSubmissionV2(request);

            // A 400 with a parseable problem-details body becomes form validation errors; any
            // other failure shows one generic message under the button.
            if (response.IsError)
            {
                // if 400 parse for custom error messages
                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest && SiteUserClient.TryParseErrorResponse(response.RawResponse, out ValidationProblemDetailsItem validation))
                {
                    // For example, Errors {"": [...]} gives true and shows the summary; Errors
                    // {"PhoneNumber": [...]} gives false and the message appears beside the phone
                    // input. Two or more entries also give false.
                    _registerValidationSummaryVisible = validation.Errors.Count() == 1 && validation.Errors.Single().Key == string.Empty;
                    _serverCustomValidation.DisplayErrors(validation);
                }
                else
                {
                    _serverErrorMessage = (MarkupString)$"Failed to register account.";
                }
            }
            else
            {
                // Force Refresh the MyInfo
                SyncService.TriggerRefreshMyInfo();

                // Relative navigation without a forced reload keeps the app running in the
                // browser; replace false adds a history entry.
                Navigation.NavigateTo($"qualification/start", forceLoad: false, replace: false);
            }

            // Needed so that server errors or the generic message set after the await are
            // rendered.
            StateHasChanged();
        }
    }
}
