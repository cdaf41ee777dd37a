/*
 * Shows the signed-in user's profile and lets them edit their phone number and SMS opt-in. When
 * the channel allows it, they can also edit a preferred email. After a successful save the page
 * swaps to a confirmation view. OnInitializedAsync first reads the channel setting and the
 * cascaded profile; together they decide both the form's shape and which submission type is built.
 * BuildRenderTree then draws either the profile card and form or the result message, and
 * BuildProfileForm supplies the form body. HandleValidSubmit sends the submission, routes server
 * validation errors to the ServerCustomValidation component or to a fixed error text, and on
 * success sets _isUpdated and asks SyncService to refresh profile data.
 */
using MineVik.Components;
using MineVik.Components.PageTitle;
using MineVik.Data.Models;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Sync;
using MineVik.Web.GaldaNo.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using System.Linq.Expressions;
using System.Net;

namespace MineVik.Web.GaldaNo.Pages
{
    /// <summary>
    /// Only callers in the "local" role are authorized for /my-profile.
    /// </summary>
    [Authorize(Roles = "local")]
    [Route("/my-profile")]
    public class MyProfile : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Supplied by an ancestor as a cascading value; OnInitializedAsync awaits it with the
        /// null-forgiving operator, so the page relies on a cascading provider being present.
        /// </summary>
        [CascadingParameter]
        private Task<MineVik.Api.Models.MyInfoItem>? _myInfoItemTask { get; set; }

        /// <summary>
        /// Result of awaiting the cascaded task. Blazor renders once before OnInitializedAsync
        /// finishes, so the render methods read it through ?. and show blank name, ID, base and
        /// button text until it is set.
        /// </summary>
        private MineVik.Api.Models.MyInfoItem? _myInfoItem { get; set; }

        /// <summary>
        /// Used after a successful save to trigger a profile refresh.
        /// </summary>
        [Inject]
        private ISyncService SyncService { get; set; } = null!;
        /// <summary>
        /// Sends the submission and parses error bodies in HandleValidSubmit.
        /// </summary>
        [Inject]
        private Services.HttpClients.Abstract.ISiteUserClient SiteUserClient { get; set; } = null!;

        /// <summary>
        /// Provides the channel settings read at the start of OnInitializedAsync.
        /// </summary>
        [Inject]
        private IChannelClient ChannelClient { get; set; } = null!;

        /// <summary>
        /// Server-supplied text shown in the confirmation view; set only on a successful save.
        /// </summary>
        private string _updatedMessage { get; set; } = string.Empty;

        /// <summary>
        /// Switches BuildRenderTree from the profile form to the confirmation view; nothing here
        /// sets it back to false.
        /// </summary>
        private bool _isUpdated { get; set; }

        /// <summary>
        /// Copied from channel settings. It stays false if the settings call fails, which hides the
        /// editable email fields and shows the stored address as plain text.
        /// </summary>
        private bool _allowPersonalEmail { get; set; }

        /// <summary>
        /// Bound as the EditForm model. OnInitializedAsync replaces it with a new instance, and
        /// EditForm builds a fresh EditContext when its Model reference changes, so validation
        /// state starts over.
        /// </summary>
        public MyInfoInflightTicketSubmission MyInfoSubmission { get; set; } = new MyInfoInflightTicketSubmission();

        /// <summary>
        /// Rendered below the submit button; a MarkupString is written as raw HTML, and only fixed
        /// text is assigned to it here.
        /// </summary>
        private MarkupString _serverErrorMessage { get; set; }

        /// <summary>
        /// Overwritten by the reference capture in BuildProfileForm with the instance actually
        /// rendered in the form, which is the one HandleValidSubmit passes server errors to.
        /// </summary>
        private ServerCustomValidation _serverCustomValidation { get; set; } = new ServerCustomValidation();

        /// <summary>
        /// Plain variant of the support link text; set in OnInitializedAsync.
        /// </summary>
        private string _supportEmailAddress {  get; set; } = null!;

        /// <summary>
        /// HTML variant emitted as raw markup inside the support links in the intro paragraph.
        /// </summary>
        private string _supportEmailAddressHtmlRich {  get; set; } = null!;

        /// <summary>
        /// Set after a failed save; shows the ValidationSummary only when the server returned a
        /// single error with an empty key, a form-level error that no field's ValidationMessage
        /// would display.
        /// </summary>
        private bool _isMyInfoValidationSummaryVisible { get; set; }

        /// <summary>
        /// Sequence numbers passed to the builder identify each frame for Blazor's diffing, so
        /// every call site keeps its own fixed number, including across the two branches below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Base content is written first so it precedes the page title and body.
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();

            // Before a successful save the page shows the profile card and form; afterwards it
            // shows only the confirmation.
            if (!_isUpdated)
            {
                builder.OpenElement(1, "section");
                builder.AddAttribute(2, "class", "pt-5");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "sm-container text-18");
                builder.AddMarkupContent(5, "<div class=\"section-title mb-4\"><h2 class=\"title\">MY PROFILE</h2></div>\r\n        ");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "row");

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "col-lg-6 d-flex");
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "text-info-wrap text-center w-100 section-title");
                builder.OpenElement(12, "h2");
                builder.AddAttribute(13, "class", "title mb-5");
                // First and last name are split by a line break so each sits on its own line.
                builder.AddContent(14, _myInfoItem?.FirstName);
                builder.AddMarkupContent(15, "<br> ");
                builder.AddContent(16, _myInfoItem?.LastName);
                builder.CloseElement();
                builder.AddMarkupContent(17, "\r\n                    ");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "mb-4");
                builder.AddMarkupContent(20, "<small>Employee ID</small>\r\n                        ");
                builder.OpenElement(21, "h6");
                builder.AddAttribute(22, "class", "text-18 text-dark text-bold");
                builder.AddContent(23, _myInfoItem?.EmployeeNumber);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(24, "\r\n                    ");
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "mb-4");
                builder.AddMarkupContent(27, "<small>Base</small>\r\n                        ");
                builder.OpenElement(28, "h6");
                builder.AddAttribute(29, "class", "text-18 text-dark text-bold");
                builder.AddContent(30, _myInfoItem?.HubName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n            ");

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "col-lg-6 mb-5");
                // The two intro texts differ in whether they invite a personal address; both link
                // to the support ticket page.
                if (_allowPersonalEmail)
                {
                    builder.OpenElement(34, "p");
                    builder.AddMarkupContent(35, "\r\n                            Verify and/or change your profile information. We recommend an email that you regularly use, and can be a personal email address or company email address. If there are any issues, please contact us by submitting a ticket ");
                    builder.OpenElement(36, "a");
                    builder.AddAttribute(37, "href", "/support/questions/new");
                    // Wrapped in MarkupString so the strong tags render as HTML instead of escaped
                    // text.
                    builder.AddContent(38, new MarkupString(_supportEmailAddressHtmlRich));
                    builder.CloseElement();
                    builder.AddMarkupContent(39, ".\r\n                    ");
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(40, "p");
                    builder.AddMarkupContent(41, "\r\n                            Verify and/or change your profile information. If there are any issues, please contact ");
                    builder.OpenElement(42, "a");
                    builder.AddAttribute(43, "href", "/support/questions/new");
                    builder.AddContent(44, new MarkupString(_supportEmailAddressHtmlRich));
                    builder.CloseElement();
                    builder.AddMarkupContent(45, ".\r\n                    ");
                    builder.CloseElement();
                }

                // The EditContext argument is ignored; each render of the form body calls
                // BuildProfileForm, which reads the current MyInfoSubmission directly.
                RenderFragment<EditContext> formContent = context => BuildProfileForm;

                builder.OpenComponent<EditForm>(46);
                builder.AddAttribute(47, "Model", MyInfoSubmission);
                // OnValidSubmit fires only after the DataAnnotationsValidator inside the form
                // reports no errors, so HandleValidSubmit sees client-valid input.
                builder.AddAttribute(48, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                builder.AddAttribute(49, "class", "d-block mt-3 text-dark");
                builder.AddAttribute(50, "ChildContent", formContent);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                // Confirmation view; its numbers start at 130 so these frames stay distinct from
                // the form branch.
                builder.AddMarkupContent(130, "<section class=\"page-title\"><div class=\"container\"><h3 class=\"title\">\r\n            INFO UPDATED\r\n        </h3></div></section>");
                builder.OpenElement(131, "section");
                builder.AddAttribute(132, "class", "pt-5 mb-5");
                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "sm-container");
                builder.OpenElement(135, "div");
                builder.AddAttribute(136, "class", "row");
                builder.OpenElement(137, "div");
                builder.AddAttribute(138, "class", "col lnfig-des-content");
                builder.OpenElement(139, "p");
                builder.AddContent(140, _updatedMessage);
                builder.CloseElement();
                builder.AddMarkupContent(141, "\r\n\r\n                ");
                builder.AddMarkupContent(142, "<p><a href=\"/\">Return to <strong>CyviVel</strong>® Cash</a></p>");
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Renders the form body. The validators come first so they attach to the EditContext,
        /// followed by email, phone, SMS, the submit row and the server error line.
        /// </summary>
        private void BuildProfileForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DataAnnotationsValidator>(51);
            builder.CloseComponent();
            builder.AddMarkupContent(52, "\r\n                    ");
            builder.OpenComponent<ServerCustomValidation>(53);
            // Captures the rendered ServerCustomValidation so HandleValidSubmit can push server
            // errors into it.
            builder.AddComponentReferenceCapture(54, reference => _serverCustomValidation = (ServerCustomValidation)reference);
            builder.CloseComponent();
            // Sequence 143 lies outside both branches' ranges, giving this optional frame its own
            // identity.
            if (_isMyInfoValidationSummaryVisible)
            {
                builder.OpenComponent<ValidationSummary>(143);
                builder.CloseComponent();
            }
            builder.AddMarkupContent(55, "\r\n\r\n                    ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "form-group mb-3");
            // With personal email allowed, the address is an editable bound input; otherwise it is
            // read-only text from the loaded profile and is not put into the submission.
            if (_allowPersonalEmail)
            {
                builder.AddMarkupContent(58, "<label for=\"EmailAddress\" class=\"form-label mb-0 text-blue-1\">Preferred email</label>\r\n                            ");
                builder.OpenComponent<InputText>(59);
                builder.AddAttribute(60, "type", "text");
                builder.AddAttribute(61, "id", "EmailAddress");
                builder.AddAttribute(62, "class", "form-control text-bold");
                builder.AddAttribute(63, "autocomplete", "off");
                builder.AddAttribute(64, "Value", MyInfoSubmission.EmailAddress);
                // ValueChanged writes back into the current MyInfoSubmission, and ValueExpression
                // names the same property so ValidationMessage and field validation classes can
                // track it.
                builder.AddAttribute(65, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => MyInfoSubmission.EmailAddress = value));
                builder.AddAttribute(66, "ValueExpression", (Expression<Func<string>>)(() => MyInfoSubmission.EmailAddress));
                builder.CloseComponent();
                builder.AddMarkupContent(67, "\r\n                            ");
                builder.OpenComponent<ValidationMessage<string>>(68);
                builder.AddAttribute(69, "For", (Expression<Func<string>>)(() => MyInfoSubmission.EmailAddress));
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(70, "<label for class=\"form-label mb-0 text-blue-1\">Email</label>\r\n                            ");
                builder.OpenElement(71, "p");
                builder.AddContent(72, _myInfoItem?.EmailAddress);
                builder.CloseElement();
            }
            builder.CloseElement();

            // The confirm field exists only with personal email, matching the RequireEmail
            // submission type built in OnInitializedAsync.
            if (_allowPersonalEmail)
            {
                builder.OpenElement(73, "div");
                builder.AddAttribute(74, "class", "form-group mb-3");
                builder.AddMarkupContent(75, "<label for=\"ConfirmEmailAddress\" class=\"form-label mb-0\">Confirm preferred email</label>\r\n                                ");
                builder.OpenComponent<InputText>(76);
                builder.AddAttribute(77, "type", "text");
                builder.AddAttribute(78, "id", "ConfirmEmailAddress");
                builder.AddAttribute(79, "class", "form-control text-bold");
                builder.AddAttribute(80, "autocomplete", "off");
                builder.AddAttribute(81, "Value", MyInfoSubmission.ConfirmEmailAddress);
                builder.AddAttribute(82, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => MyInfoSubmission.ConfirmEmailAddress = value));
                builder.AddAttribute(83, "ValueExpression", (Expression<Func<string>>)(() => MyInfoSubmission.ConfirmEmailAddress));
                builder.CloseComponent();
                builder.AddMarkupContent(84, "\r\n                            ");
                builder.OpenComponent<ValidationMessage<string>>(85);
                builder.AddAttribute(86, "For", (Expression<Func<string>>)(() => MyInfoSubmission.ConfirmEmailAddress));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(87, "div");
            builder.AddAttribute(88, "class", "form-group mb-3");
            builder.AddMarkupContent(89, "<label for=\"PhoneNumber\" class=\"form-label mb-0\">Cellphone</label>\r\n                        ");
            builder.OpenComponent<InputText>(90);
            builder.AddAttribute(91, "type", "text");
            builder.AddAttribute(92, "id", "PhoneNumber");
            builder.AddAttribute(93, "class", "form-control text-bold");
            builder.AddAttribute(94, "Value", MyInfoSubmission.PhoneNumber);
            builder.AddAttribute(95, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => MyInfoSubmission.PhoneNumber = value));
            builder.AddAttribute(96, "ValueExpression", (Expression<Func<string>>)(() => MyInfoSubmission.PhoneNumber));
            builder.CloseComponent();
            builder.AddMarkupContent(97, "\r\n                        ");
            builder.OpenComponent<ValidationMessage<string>>(98);
            builder.AddAttribute(99, "For", (Expression<Func<string>>)(() => MyInfoSubmission.PhoneNumber));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(100, "\r\n                    ");

            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "form-check");
            builder.OpenComponent<InputCheckbox>(103);
            builder.AddAttribute(104, "class", "form-check-input");
            builder.AddAttribute(105, "type", "checkbox");
            builder.AddAttribute(106, "id", "smsCheck");
            builder.AddAttribute(107, "Value", MyInfoSubmission.SMS);
            // The checkbox writes straight into the SMS flag of the submission.
            builder.AddAttribute(108, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => MyInfoSubmission.SMS = value));
            builder.AddAttribute(109, "ValueExpression", (Expression<Func<bool>>)(() => MyInfoSubmission.SMS));
            builder.CloseComponent();
            builder.AddMarkupContent(110, "\r\n                        ");
            builder.AddMarkupContent(111, "<label class=\"form-check-label text-bold\" for=\"smsCheck\">\r\n                            SMS  |  Opt-in to receive text messages\r\n                        </label>\r\n                        ");
            builder.AddMarkupContent(112, "<p>Message and data rates may apply.</p>");
            builder.CloseElement();
            builder.AddMarkupContent(113, "\r\n\r\n                    ");

            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "d-flex align-items-center mt-5");
            builder.AddMarkupContent(116, "<a href=\"/\" class=\"btn text-blue-1 me-auto\">Cancel</a>\r\n                            ");
            builder.OpenElement(117, "button");
            // Colour classes come from the profile, and concatenating a null gives empty text.
            // With colours "c1" and "c2" the class is "btn btn-blue-arrow c1 c2 ms-3"; before the
            // profile loads those two slots are blank.
            builder.AddAttribute(118, "class", "btn btn-blue-arrow " + _myInfoItem?.SubmitButtonColor + " " + _myInfoItem?.SubmitButtonTextColor + " ms-3");
            builder.AddAttribute(119, "type", "submit");
            builder.AddContent(120, _myInfoItem?.SubmitButtonText);
            builder.AddMarkupContent(121, "\r\n                            ");
            builder.AddMarkupContent(122, "<span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(123, "\r\n\r\n                    ");

            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "form-check");
            builder.AddMarkupContent(126, "<br>");
            builder.OpenElement(127, "p");
            builder.AddAttribute(128, "class", "text-danger");
            // Empty unless HandleValidSubmit hit a failure that was not a parsable 400 response.
            builder.AddContent(129, _serverErrorMessage);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Reads channel settings before building the submission, because _allowPersonalEmail
        /// decides which submission type is created. A null or error response leaves personal email
        /// off.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var channelSettingResp = await ChannelClient.GetChannelSettingsItem();

            if (channelSettingResp != null && !channelSettingResp.IsError)
            {
                _allowPersonalEmail = channelSettingResp.Data.AllowPersonalEmail;
            }

            // Awaiting a null cascaded task would throw, so this page depends on the cascading
            // provider.
            _myInfoItem = await _myInfoItemTask!;

            if (_myInfoItem.ChannelName == "Ticket")
            {
                _supportEmailAddress = "here";
                _supportEmailAddressHtmlRich = "<strong>here</strong>";
            }
            else
            {
                _supportEmailAddress = "here";
                _supportEmailAddressHtmlRich = "<strong>here</strong>";
            }

            // Prefills from the profile. ConfirmEmailAddress starts equal to EmailAddress, so both
            // fields show the same address. The ?? false covers the nullable result of ?., giving
            // false when no SMS value is present.
            if (_allowPersonalEmail)
            {
                MyInfoSubmission = new MyInfoInflightTicketSubmissionRequireEmail()
                {
                    EmailAddress = _myInfoItem?.EmailAddress,
                    ConfirmEmailAddress = _myInfoItem?.EmailAddress,
                    PhoneNumber = _myInfoItem?.PhoneNumber,
                    SMS = _myInfoItem?.SMS ?? false,
                };
            }
            else
            {
                MyInfoSubmission = new MyInfoInflightTicketSubmission()
                {
                    PhoneNumber = _myInfoItem?.PhoneNumber,
                    SMS = _myInfoItem?.SMS ?? false,
                };
            }
        }

        /// <summary>
        /// Sends the whole submission. On error it reads a problem-details body only for 400
        /// responses and otherwise shows a fixed failure text.
        /// </summary>
        private async Task HandleValidSubmit()
        {
            var resp = await SiteUserClient.PutMyInfoV2(MyInfoSubmission);

            if (resp.IsError)
            {
                Api.Models.ValidationProblemDetailsItem? validationProblemDetails;

                if (resp.StatusCode == HttpStatusCode.BadRequest
                    && SiteUserClient.TryParseErrorResponse(resp.RawResponse, out validationProblemDetails))
                {
                    // Example: errors keyed "" with one entry make the summary visible; errors
                    // keyed "PhoneNumber" keep it hidden because that field's ValidationMessage
                    // displays them.
                    _isMyInfoValidationSummaryVisible = validationProblemDetails.Errors.Count() == 1 && validationProblemDetails.Errors.Single().Key == string.Empty;
                    // Passes all parsed errors to the captured validator component, whatever the
                    // summary flag.
                    _serverCustomValidation.DisplayErrors(validationProblemDetails);
                }
                else
                {
                    _serverErrorMessage = (MarkupString)"Failed to save my info.";
                }
            }
            else
            {
                // On success the server message is shown, the view switches to confirmation, and
                // SyncService is asked to trigger a profile refresh.
                _updatedMessage = resp.ParsedResponse.Message;
                _isUpdated = true;
                SyncService.TriggerRefreshMyInfo();
            }

            // Requests a re-render so the new view, summary flag or error text appears.
            StateHasChanged();
        }
    }
}
