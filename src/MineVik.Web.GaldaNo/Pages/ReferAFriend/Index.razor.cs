/*
 * Shows the refer-a-friend dashboard to "local" users on the InFlight channel and lets them submit
 * referrals by employee ID. Init checks the channel from the cascading user info, then loads the
 * on-leave status and then the referral data, in that order. BuildRenderTree picks one view from
 * this state: spinner, page-level error, nothing, banned notice, or the full dashboard. The add
 * button and the per-row refer-again buttons share one flow. That flow clears the alerts, posts
 * the referral, turns the response into an error or success alert, and reloads the referral data
 * so the lists reflect the change.
 */
namespace MineVik.Web.GaldaNo.Pages.ReferAFriend
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using MineVik.Api.Models;
    using MineVik.Api.Models.ReferAFriend;
    using MineVik.Components.PageTitle;
    using MineVik.Components.Show;
    using MineVik.Services.HttpClients.Abstract;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Configuration;

    [Authorize(Roles = "local")]
    [Route("/refer-a-friend")]
    public class Index : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Defaults to false, so a render that happens while init is still awaiting user info or
        /// program status shows just the title and stylesheet, because the item is still null.
        /// </summary>
        private bool _isLoading { get; set; }
        /// <summary>
        /// When true, the entry form and its alerts are hidden and only the activity lists render.
        /// </summary>
        private bool _isOnLeave { get; set; }
        /// <summary>
        /// Page-level error: when set, it replaces the whole dashboard. It is set only when loading
        /// referral data fails.
        /// </summary>
        private string _errorMessage { get; set; }
        private ReferAFriendItem _referAFriendItem { get; set; }
        /// <summary>
        /// Bound to the employee ID text box and read when the ADD button is clicked.
        /// </summary>
        private string _employeeNumberToRefer { get; set; }
        /// <summary>
        /// May hold HTML, such as the bullet list built for multiple audit errors, because it is
        /// rendered as raw markup.
        /// </summary>
        private string _referralErrorMessage { get; set; }
        private string _referralSuccessMessage { get; set; }

        /* Injected Services */
        [Inject]
        private ISiteUserClient SiteUserClient { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IReferAFriendClient ReferAFriendClient { get; set; }

        /// <summary>
        /// Supplied by an ancestor component and awaited in OnInitializedAsync to read the user's
        /// channel.
        /// </summary>
        [CascadingParameter]
        private Task<MyInfoItem> _myInfoItemTask { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            // The page-specific stylesheet is emitted in every state, before any early return.
            builder.AddMarkupContent(1, "\r\n\r\n<link href=\"assets/inflight/css/refer-a-friend.css\" rel=\"stylesheet\" type=\"text/css\" media=\"all\">");

            if (_isLoading)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "container");
                builder.OpenComponent<ShowLoading>(4);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "container");
                builder.OpenComponent<ShowError>(7);
                builder.AddAttribute(8, "ErrorMessage", _errorMessage);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            // Guards the dashboard before the first load finishes and before its properties, such
            // as CurrentReferrals, are read.
            if (_referAFriendItem == null)
            {
                return;
            }

            if (_referAFriendItem.IsBanned)
            {
                builder.AddMarkupContent(9, "<div id=\"BannedMessage\"><div class=\"controlpanel\"><label>\r\n                        We apologize but our records indicate you are no longer able to participate in the Refer-a-Friend program.\r\n                    </label></div></div>");
                return;
            }

            builder.OpenElement(10, "section");
            builder.AddAttribute(11, "id", "refer-a-friend");
            builder.AddAttribute(12, "class", "pt-5");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "sm-container text-18");
            builder.AddMarkupContent(15, "<div class=\"section-title mb-4\"><h2 class=\"title\">REFER-A-FRIEND</h2></div>");

            // The form and both alert slots are rendered only for users not on leave, so a failed
            // program-status load still shows its alert because _isOnLeave stays false.
            if (!_isOnLeave)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "py-lg-4 py-3 px-lg-5 px-4 bg-gray mb-5");
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "row");
                builder.AddMarkupContent(20, "<div class=\"col-lg-5 mb-3\"><strong>To Refer a Friend , please enter the employee ID of the person you’re referring.</strong></div>\r\n                                ");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "col-lg-7");
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "d-sm-flex form-group1");

                builder.OpenElement(25, "input");
                builder.AddAttribute(26, "type", "text");
                builder.AddAttribute(27, "id", "employeeNumberToRefer");
                builder.AddAttribute(28, "class", "form-control round-0 form-control-blue me-sm-3 mb-sm-0 mb-3");
                // Value plus onchange binder gives two-way binding: the field updates when the
                // browser fires change, typically on blur or Enter, not per keystroke.
                builder.AddAttribute(29, "value", BindConverter.FormatValue(_employeeNumberToRefer));
                builder.AddAttribute(30, "onchange", EventCallback.Factory.CreateBinder(this, value => _employeeNumberToRefer = value, _employeeNumberToRefer));
                // Tells the renderer the browser may change "value" itself, so diffing does not
                // overwrite what the user typed.
                builder.SetUpdatesAttributeName("value");
                builder.CloseElement();
                builder.AddMarkupContent(31, "\r\n                                        ");

                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "text-end text-sm-start");
                builder.OpenElement(34, "button");
                builder.AddAttribute(35, "class", "btn btn-blue-arrow h-100");
                // Posts whatever _employeeNumberToRefer held at the last change event, which can
                // be null if nothing was typed.
                builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleTryAddReferral));
                builder.AddMarkupContent(37, "\r\n                                                ADD\r\n                                                ");
                builder.AddMarkupContent(38, "<span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span>");
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "mb-5");
                if (!string.IsNullOrWhiteSpace(_referralErrorMessage))
                {
                    builder.OpenElement(41, "div");
                    builder.AddAttribute(42, "id", "alertDanger");
                    builder.AddAttribute(43, "class", "alert alert-danger alert-dismissible");
                    builder.AddAttribute(44, "role", "alert");
                    builder.OpenElement(45, "div");
                    // Cast to MarkupString so the <ul> list produced for several errors renders as
                    // HTML rather than escaped text.
                    builder.AddContent(46, (MarkupString)_referralErrorMessage);
                    builder.CloseElement();
                    builder.AddMarkupContent(47, "\r\n                                    ");
                    builder.OpenElement(48, "button");
                    builder.AddAttribute(49, "type", "button");
                    builder.AddAttribute(50, "class", "btn-close");
                    // Dismissing only nulls the field; the next render drops the alert.
                    builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearErrorMessage));
                    builder.AddAttribute(52, "aria-label", "Close");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                if (!string.IsNullOrWhiteSpace(_referralSuccessMessage))
                {
                    builder.OpenElement(53, "div");
                    builder.AddAttribute(54, "id", "alertSuccess");
                    builder.AddAttribute(55, "class", "alert alert-success alert-dismissible");
                    builder.AddAttribute(56, "role", "alert");
                    builder.OpenElement(57, "div");
                    // Success text is also rendered as raw markup, straight from the server
                    // response message.
                    builder.AddContent(58, (MarkupString)_referralSuccessMessage);
                    builder.CloseElement();
                    builder.AddMarkupContent(59, "\r\n                                    ");
                    builder.OpenElement(60, "button");
                    builder.AddAttribute(61, "type", "button");
                    builder.AddAttribute(62, "class", "btn-close");
                    builder.AddAttribute(63, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSuccessMessage));
                    builder.AddAttribute(64, "aria-label", "Close");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.AddMarkupContent(65, "<p class=\"mb-5\"><strong class=\"text-black\">Important Note:</strong> <span class=\"text-danger\">Please be sure you have the Referee’s explicit permission before linking them to your Refer-a-Friend account. Otherwise, the Referee’s account will be delinked and you will not receive any Refer-a-Friend compensation.</span></p>");
            }

            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "mb-5");
            builder.AddMarkupContent(68, "<h3 class=\"sm-title mb-2 text-dark letter-spacing0\">Current Referee Activity</h3>");
            // Each current referral renders as two rows: ID, name and progress bar, then
            // right-aligned remaining text.
            foreach (var referral in _referAFriendItem.CurrentReferrals)
            {
                builder.OpenElement(69, "div");
                builder.AddAttribute(70, "class", "raf-row");
                builder.OpenElement(71, "div");
                builder.AddAttribute(72, "class", "raf-column raf-left");
                builder.OpenElement(73, "span");
                builder.AddContent(74, referral.EmployeeNumber);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(75, "\r\n                                    ");
                builder.OpenElement(76, "div");
                builder.AddAttribute(77, "class", "raf-column raf-middle");
                builder.OpenElement(78, "span");
                builder.AddContent(79, referral.EmployeeName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(80, "\r\n                                    ");
                builder.OpenElement(81, "div");
                builder.AddAttribute(82, "class", "raf-column raf-right");
                builder.OpenElement(83, "div");
                builder.AddAttribute(84, "class", "progress");
                // ProgressContainer arrives as ready-made HTML for the progress bar and is
                // inserted unescaped.
                builder.AddContent(85, (MarkupString)referral.ProgressContainer);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(86, "\r\n                                ");
                builder.OpenElement(87, "div");
                builder.AddAttribute(88, "class", "raf-row");
                builder.AddAttribute(89, "style", "margin-bottom:20px;");
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "style", "width:100%;text-align:right;");
                builder.OpenElement(92, "span");
                builder.AddContent(93, referral.RemainingText);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.AddMarkupContent(94, "\r\n\r\n                        \r\n                        ");

            builder.OpenElement(95, "div");
            builder.AddAttribute(96, "class", "mb-5");
            builder.AddMarkupContent(97, "<h3 class=\"sm-title mb-2 text-dark letter-spacing0\">Historical Referee Activity</h3>");
            foreach (var historicalReferral in _referAFriendItem.HistoricalReferrals)
            {
                builder.OpenElement(98, "div");
                builder.AddAttribute(99, "class", "raf-row");
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "raf-column raf-left");
                builder.OpenElement(102, "span");
                builder.AddContent(103, historicalReferral.EmployeeNumber);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(104, "\r\n                                    ");
                builder.OpenElement(105, "div");
                builder.AddAttribute(106, "class", "raf-column raf-middle");
                builder.OpenElement(107, "span");
                builder.AddContent(108, historicalReferral.EmployeeName);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(109, "\r\n                                    ");
                builder.OpenElement(110, "div");
                builder.AddAttribute(111, "class", "raf-column raf-right");
                builder.OpenElement(112, "div");
                builder.AddAttribute(113, "class", "progress");
                builder.AddContent(114, (MarkupString)historicalReferral.ProgressContainer);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(115, "\r\n                                ");
                builder.OpenElement(116, "div");
                builder.AddAttribute(117, "class", "raf-row");
                builder.AddAttribute(118, "style", "margin-bottom:20px;");
                builder.OpenElement(119, "div");
                builder.AddAttribute(120, "style", "width:100%;text-align:right;");
                // Ineligible historical entries show plain text. Eligible ones turn the same text
                // into a button that re-submits that employee.
                if (!historicalReferral.IsEligible)
                {
                    builder.OpenElement(121, "span");
                    builder.AddContent(122, historicalReferral.RemainingText);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(123, "button");
                    builder.AddAttribute(124, "class", "border-0 btn text-decoration-underline text-blue-7");
                    // The lambda captures the foreach variable, which is fresh per iteration, so
                    // each button posts its own row's employee number.
                    builder.AddAttribute(125, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleReferAgain(historicalReferral.EmployeeNumber)));
                    builder.AddContent(126, historicalReferral.RemainingText);
                    builder.CloseElement();
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // A null user info or channel becomes "Unknown", which fails the check and triggers
            // the redirect.
            var myInfoItem = await _myInfoItemTask;
            var channelName = myInfoItem?.ChannelName ?? "Unknown";
            if (channelName != "InFlight")
            {
                // No return follows, so both loads below still run after the navigation request is
                // issued.
                Navigation.NavigateTo("/", false, false);
            }

            // The status is loaded first; a failure there writes to the dismissible referral alert
            // rather than the page-level error.
            await LoadOnLeaveStatus();
            await LoadReferAFriend();
        }

        private async Task LoadReferAFriend()
        {
            // The flag wraps only the fetch; it is cleared before the result is inspected, so the
            // next render shows either the data or the error.
            _isLoading = true;
            var response = await ReferAFriendClient.GetReferAFriendItem();
            _isLoading = false;

            if (response != null && !response.IsError)
            {
                _referAFriendItem = response.Data;
            }
            else
            {
                // Any null or error response gives this fixed text and leaves the previous
                // _referAFriendItem in place.
                _errorMessage = "Failed to load current referrals.";
            }
        }
        private async Task LoadOnLeaveStatus()
        {
            var response = await SiteUserClient.GetProgramStatus();

            if (response != null && !response.IsError)
            {
                // Reads Data directly, relying on a non-error response carrying a program status.
                _isOnLeave = response.Data.IsOnLeave;
            }
            else
            {
                _referralErrorMessage = "Failed to load program status.";
            }
        }

        /// <summary>
        /// Called at the start of each referral attempt so alerts from a previous attempt do not
        /// linger next to the new result.
        /// </summary>
        private void ClearMessages()
        {
            ClearErrorMessage();
            ClearSuccessMessage();
        }

        private void ClearErrorMessage()
        {
            _referralErrorMessage = null;
        }

        private void ClearSuccessMessage()
        {
            _referralSuccessMessage = null;
        }

        /// <summary>
        /// Order matters: messages are cleared, the referral is posted, its result shown, and then
        /// the list is reloaded to include the new referee.
        /// </summary>
        public async Task HandleTryAddReferral()
        {
            ClearMessages();
            var referralResult = await ReferAFriendClient.PostReferral(_employeeNumberToRefer);
            await DisplayReferralResult(referralResult);
            await LoadReferAFriend();
        }

        /// <summary>
        /// Maps the post response to exactly one alert, or none. Null means a transport failure. An
        /// error without Data uses the response message. An error with Data uses its error audits:
        /// one gives its text, two or more give a list, e.g. "A" and "B" become "&lt;ul
        /// ...&gt;&lt;li&gt;A&lt;/li&gt;&lt;li&gt;B&lt;/li&gt;&lt;/ul&gt;". An error whose Data has
        /// no error audits leaves both alerts cleared.
        /// </summary>
        private async Task DisplayReferralResult(ApiResponse<IEnumerable<AuditInformation>> referralResult)
        {
            if (referralResult != null)
            {
                if (referralResult.IsError)
                {
                    if (referralResult.Data == null)
                    {
                        _referralErrorMessage = referralResult.Message;
                    }
                    else
                    {
                        // Only audit entries flagged IsError are shown; other entries in Data are
                        // ignored.
                        var errorContainer = referralResult.Data.Where(x => x.IsError).ToList();

                        if (errorContainer.Count() == 1)
                        {
                            var error = errorContainer.First();
                            _referralErrorMessage = error.DisplayMessage;
                        }
                        else if (errorContainer.Count() > 1)
                        {
                            _referralErrorMessage = "<ul style=\"margin:0;padding:0\">";
                            _referralErrorMessage += string.Join("", errorContainer.Select(audit => $"<li>{audit.DisplayMessage}</li>"));
                            _referralErrorMessage += "</ul>";
                        }
                    }



                }
                else
                {
                    // A non-error response shows its message as the success alert, even if Data
                    // holds audit entries.
                    _referralSuccessMessage = referralResult.Message;
                }
            }
            else
            {
                _referralErrorMessage = "Failed to send referee employee number to server.";
            }
        }

        /// <summary>
        /// Same flow as the ADD button, but posts the employee number passed in from a historical
        /// row instead of the text box.
        /// </summary>
        public async Task HandleReferAgain(string employeeNumberToRefer)
        {
            ClearMessages();
            var referralResult = await ReferAFriendClient.PostReferral(employeeNumberToRefer);
            await DisplayReferralResult(referralResult);
            await LoadReferAFriend();
        }
    }
}
