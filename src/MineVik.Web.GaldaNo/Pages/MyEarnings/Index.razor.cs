/*
 * Renders an earnings dashboard for the signed-in user, built directly with RenderTreeBuilder
 * calls. OnInitializedAsync loads the earnings map and the gift card summary, stores any failures
 * as messages, and then clears the loading flag. BuildRenderTree shows either a loading indicator,
 * a page-wide error, or BuildEarningsContent. BuildEarningsContent calls the Build* helpers in
 * document order to emit the summary, the tables, the milestone panel and the histories. The
 * helpers read only the fields set during initialization, plus the milestone toggle and the
 * hide-nav flag. OnAfterRenderAsync starts the page scripts once, and the click handlers flip the
 * panel, start the tour, or log a metric and navigate.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.GiftCardApi;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Web.GaldaNo.Shared.PerformanceTier;
using MineVik.Components.Channel;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Helpers;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Metric;
using MineVik.Services.Storage;
using MineVik.Services.Sync;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Pages.MyEarnings;

/// <summary>
/// Only users in the local or tokenlite role can reach /my-earnings. Tokenlite users see the same
/// page, but the tips and download links render without their href targets (see _hideNav).
/// </summary>
[Authorize(Roles = "local,tokenlite")]
[Route("/my-earnings")]
public class Index : BaseGaldaNoAuthPage
{
    /// <summary>
    /// These services come from dependency injection. MapClient and GiftCardClient supply the data,
    /// MetricService and Navigation serve the download click, JsRuntime drives the tour and
    /// accordion scripts, and SyncService is asked to refresh other data.
    /// </summary>
    [Inject]
    private IMetricService MetricService { get; set; }
    [Inject]
    private IConfiguration Configuration { get; set; }
    [Inject]
    private IUserSessionStorage UserSessionStorage { get; set; }
    [Inject]
    private NavigationManager Navigation { get; set; }
    [Inject]
    private IJSRuntime JsRuntime { get; set; }
    [Inject]
    private ISyncService SyncService { get; set; }
    [Inject]
    private IGiftCardClient GiftCardClient { get; set; }
    [Inject]
    private IMapClient MapClient { get; set; }

    /// <summary>
    /// Filled from the pname query string parameter and null when it is absent. A promotion in the
    /// earnings table whose name equals it exactly, case-sensitive, gets a yellow cell.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery]
    public string pname { get; set; }

    /*
     * Page Variables
     */
    private bool _isLoading { get; set; } = true;
    /// <summary>
    /// Set only when the map fetch returns null. So once loading ends, a blank value means _mapItem
    /// is non-null, and BuildEarningsContent depends on that.
    /// </summary>
    private string? _errorMessage { get; set; }
    private MapItem? _mapItem { get; set; }
    /// <summary>
    /// Initialization sets exactly one of this message and _giftCardSummary. Both gift card
    /// builders test the message before they dereference the summary.
    /// </summary>
    private string? _giftCardErrorMessage { get; set; }
    private GiftCardSummaryResponse? _giftCardSummary { get; set; }
    /// <summary>
    /// Shared by the desktop toggle button and the mobile one, so either button opens or closes the
    /// same milestones panel.
    /// </summary>
    private bool _isShowingMilestones { get; set; }

    /// <summary>
    /// Makes the JavaScript setup in OnAfterRenderAsync run on one render only. Without it, every
    /// later render, such as a milestone toggle, would run both initializers again.
    /// </summary>
    private bool _hasInitializedContent { get; set; }

    /// <summary>
    /// True for the tokenlite role. The tips link and the app download tile then get an empty
    /// attribute dictionary and so no href.
    /// </summary>
    private bool _hideNav { get; set; }

    /// <summary>
    /// The Guid suffix gives each page instance its own element id. Every script call passes this
    /// id so the script works inside this container.
    /// </summary>
    private string _id { get; } = $"MyEarnings_{Guid.NewGuid()}";

    /// <summary>
    /// Filled from configuration during initialization. It is empty until then, and GetValue yields
    /// null if the key is missing.
    /// </summary>
    private string _ticketMobileAppSmartDownloadLink = string.Empty;

    /// <summary>
    /// Picks one of three bodies inside the container div: the loading indicator, the error view
    /// when _errorMessage is non-blank, or the full content. Sequence numbers here and in every
    /// helper share one range, 0 to 339. Each call site keeps a fixed, unique number so that
    /// diffing can match frames between renders. Loops reuse their numbers on purpose. A new
    /// element must take a number not used anywhere else in the class.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The base page's output comes before this page's title component and container div.
        base.BuildRenderTree(builder);
        builder.OpenComponent<DynamicPageTitle>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\r\n\r\n");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", _id);
        builder.AddAttribute(4, "class", "container");

        if (_isLoading)
        {
            builder.OpenComponent<ShowLoading>(5);
            builder.CloseComponent();
        }
        else if (!string.IsNullOrWhiteSpace(_errorMessage))
        {
            builder.OpenComponent<ShowError>(6);
            builder.AddAttribute(7, "ErrorMessage", _errorMessage);
            builder.CloseComponent();
        }
        else
        {
            BuildEarningsContent(builder);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Emits the title bar and then a two-column row. The left column comes from
    /// BuildSummaryColumn. The right column holds the activity, earnings and gift card tables, the
    /// milestones panel and both histories. The tips block, the download block and the shared
    /// content component follow. The period labels are computed once here and passed to the
    /// helpers.
    /// </summary>
    private void BuildEarningsContent(RenderTreeBuilder builder)
    {
        // The null-forgiving operator holds because this method runs only when no error message is
        // set, and that happens only after a successful map fetch.
        var mapItem = _mapItem!;
        // CurrentPeriodMonth must be 1 to 12, or the DateTime constructor throws. Under an English
        // culture, month 3 gives the labels March yyyy and Mar. yyyy; month names follow the
        // current culture.
        var currentPeriod = new DateTime(mapItem.CurrentPeriodYear, mapItem.CurrentPeriodMonth, 1);
        var currentPeriodLong = currentPeriod.ToString("MMMM yyyy");
        var currentPeriodShort = currentPeriod.ToString("MMM. yyyy");
        var currentPeriodYear = currentPeriod.ToString("yyyy");
        // Built from a separate year and month pair on the map item. The summary column shows it
        // as the paycheck month in which the current total is paid.
        var paymentPeriod = new DateTime(mapItem.CurrentPeriodPaymentYear, mapItem.CurrentPeriodPaymentMonth, 1).ToString("MMMM yyyy");

        builder.OpenElement(8, "section");
        builder.AddAttribute(9, "class", "page-title");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "container");
        builder.OpenElement(12, "h3");
        builder.AddAttribute(13, "class", "title");
        builder.AddMarkupContent(14, "\r\n                    My Earnings\r\n                    ");
        builder.OpenElement(15, "button");
        // This question-mark button starts the guided tour through HandleIntroJsStartClick.
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleIntroJsStartClick));
        builder.AddAttribute(17, "class", "border-0 p-0 btn icon");
        builder.AddMarkupContent(18, "<svg class=\"align-baseline\" width=\"32\" height=\"32\" viewBox=\"0 0 44 44\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M22 44C34.1503 44 44 34.1503 44 22C44 9.84974 34.1503 0 22 0C9.84974 0 0 9.84974 0 22C0 34.1503 9.84974 44 22 44Z\" fill=\"#00467F\"></path><path d=\"M15.8253 10.692C17.2476 10.2377 18.7324 10.0101 20.2253 10.0173C26.224 10.0173 28.292 13.8013 28.292 16.1187C28.292 19.5507 26.092 21.01 25.1827 21.868C23.65 23.3346 22.792 24.4053 22.792 26.51V27.368H18.436V26.224C18.4012 25.087 18.6238 23.9569 19.0873 22.9181C19.5509 21.8793 20.2432 20.9588 21.1127 20.2253C22.4693 18.8686 23.1807 18.1573 23.1807 16.8373C23.1807 15.3706 21.8974 14.014 19.36 14.014C18.0064 14.015 16.6643 14.2635 15.4 14.7473L15.8253 10.692ZM22.792 30.118H18.4653V34.4373H22.792V30.118Z\" fill=\"#FDFDFD\"></path></svg>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "section");
        builder.AddAttribute(20, "id", "earnings");
        builder.AddAttribute(21, "class", "page-content");
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "container");
        builder.AddMarkupContent(24, "<div class=\"text-12 text-purple\" style=\"text-align:right\">Updated daily M-F at 4:00 pm ET</div>\r\n                ");
        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "row justify-content-center");

        // The summary column uses sequence numbers 27 to 58, which fall between this method's 26
        // and 59, so numbers keep rising in document order.
        BuildSummaryColumn(builder, mapItem, paymentPeriod);

        builder.AddMarkupContent(59, "\r\n\r\n                    ");
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "col-12 col-lg-8");

        BuildApplicationActivityTable(builder, mapItem, currentPeriodLong, currentPeriodShort);
        BuildEarningsTable(builder, mapItem, currentPeriodLong, currentPeriodShort);
        // Renders either the current-year gift card table or, when the gift card fetch failed, its
        // error block.
        BuildGiftCardRewardsTable(builder, mapItem, currentPeriodYear);

        // Mobile-only toggle (d-lg-none); the desktop copy is in BuildSummaryColumn. Both buttons
        // flip _isShowingMilestones, and the reverse class marks the open state.
        builder.OpenElement(175, "div");
        builder.AddAttribute(176, "class", "d-flex d-lg-none justify-content-center align-items-center mb-3");
        builder.OpenElement(177, "button");
        builder.AddAttribute(178, "class", "map-btn-toggle transition-all-025 up " + (_isShowingMilestones ? "reverse" : string.Empty));
        builder.AddAttribute(179, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMilestones));
        builder.AddMarkupContent(180, "<img src=\"assets/shared/images/circle-arrow-btn.png\" alt=\"Arrow button\" width=\"37\" height=\"37\">");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(181, "\r\n                        ");
        builder.OpenElement(182, "div");
        builder.AddAttribute(183, "class", "transition-all-025 overflow-hidden");
        // The panel collapses with a max-height of 0 and opens to 300px. The CSS transition class
        // then animates the height change.
        builder.AddAttribute(184, "style", _isShowingMilestones ? "max-height:300px" : "max-height:0");
        builder.OpenComponent<PerformanceTierMilestones>(185);
        builder.AddAttribute(186, "CurrentTotalApplicationsApproved", mapItem.YearToDateApproved);
        builder.AddAttribute(187, "ForceTierNameLineBreak", true);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(188, "\r\n\r\n                        ");

        // Compensation history comes before gift card reward history, in the same right-hand
        // column.
        BuildCompensationHistory(builder, mapItem);
        BuildRewardHistory(builder, mapItem);

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(300, "\r\n\r\n            ");
        builder.OpenComponent<InflightComponent>(301);
        // BuildInflightTips is passed as a RenderFragment, so it runs when InflightComponent
        // renders its ChildContent, not at this point, and it reads _hideNav at that time.
        builder.AddAttribute(302, "ChildContent", (RenderFragment)BuildInflightTips);
        builder.CloseComponent();
        builder.AddMarkupContent(317, "\r\n            ");
        builder.OpenComponent<TicketComponent>(318);
        builder.AddAttribute(319, "ChildContent", (RenderFragment)BuildTicketDownloads);
        builder.CloseComponent();
        builder.AddMarkupContent(336, "\r\n\r\n            ");
        // DisplayContent loads the content for the my-account friendly name itself; this page
        // passes only the name and the version.
        builder.OpenComponent<DisplayContent>(337);
        builder.AddAttribute(338, "ApplicationVersion", "1.0.0");
        builder.AddAttribute(339, "ContentHttpFriendlyName", "my-account");
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the left column. It shows the current period total in whole currency units and a note
    /// naming the paycheck month. It also holds the tier action box, fed by year-to-date approvals,
    /// and the desktop-only milestones toggle. Every element it opens is closed before it returns,
    /// so the caller's nesting is left unchanged.
    /// </summary>
    private void BuildSummaryColumn(RenderTreeBuilder builder, MapItem mapItem, string paymentPeriod)
    {
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "col-12 col-lg-4 pe-lg-5 d-flex flex-column align-items-center");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "row");

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "col-12 col-sm-6 col-lg-12");
        builder.OpenElement(33, "div");
        builder.AddAttribute(34, "class", "amount d-flex justify-content-center align-items-center");
        // C0 formats a value as currency with no decimal places under the current culture. For
        // example, 1234.40 shows as $1,234 under en-US.
        builder.AddContent(35, mapItem.CurrentPeriodTotal.ToString("C0"));
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n\r\n                                ");
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "total-earnings-note d-flex justify-content-center align-items-center");
        builder.OpenElement(39, "p");
        builder.AddAttribute(40, "class", "mb-0 text-center");
        builder.AddMarkupContent(41, "\r\n                                        Total ");
        builder.AddMarkupContent(42, "<b>CyviVel</b>");
        builder.AddMarkupContent(43, "<sup>®</sup> Cash earnings to be paid in your\r\n                                        ");
        builder.AddContent(44, paymentPeriod);
        builder.AddMarkupContent(45, "\r\n                                        AA paycheck\r\n                                    ");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(46, "\r\n                            ");
        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "col-12 col-sm-6 col-lg-12");
        // The action box here and the milestones panel both take YearToDateApproved, so both show
        // the same approval count.
        builder.OpenComponent<PerformanceTierActionBox>(49);
        builder.AddAttribute(50, "Class", "my-3 my-sm-0 my-lg-3");
        builder.AddAttribute(51, "CurrentTotalApplicationsApproved", mapItem.YearToDateApproved);
        builder.CloseComponent();
        builder.AddMarkupContent(52, "\r\n                                ");
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "d-none d-lg-flex justify-content-center align-items-center mb-3");
        builder.OpenElement(55, "button");
        // Desktop toggle (d-none d-lg-flex). It differs from the mobile one only in lacking the up
        // class, and it drives the same flag.
        builder.AddAttribute(56, "class", "map-btn-toggle transition-all-025 " + (_isShowingMilestones ? "reverse" : string.Empty));
        builder.AddAttribute(57, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMilestones));
        builder.AddMarkupContent(58, "<img src=\"assets/shared/images/circle-arrow-btn.png\" alt=\"Arrow button\" width=\"37\" height=\"37\">");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds tour step 1. The table shows received and approved totals, each followed by a digital
    /// and paper breakdown, and then a separate pending-applications table. The header cell emits
    /// both period labels, and CSS breakpoints show the long one from md upward and the short one
    /// below md.
    /// </summary>
    private void BuildApplicationActivityTable(RenderTreeBuilder builder, MapItem mapItem, string currentPeriodLong, string currentPeriodShort)
    {
        builder.OpenElement(62, "table");
        builder.AddAttribute(63, "class", "application-activity-table");
        builder.AddAttribute(64, "data-title", "Your app activity!");
        builder.AddAttribute(65, "data-intro", "This details your applications received and how many were approved for the current month.");
        builder.AddAttribute(66, "data-step", "1");

        builder.OpenElement(67, "tr");
        builder.AddMarkupContent(68, "<th>APPLICATION ACTIVITY</th>\r\n                                ");
        builder.OpenElement(69, "th");
        builder.OpenElement(70, "span");
        builder.AddAttribute(71, "class", "d-none d-md-block");
        builder.AddContent(72, currentPeriodLong);
        builder.CloseElement();
        builder.AddMarkupContent(73, "\r\n                                    ");
        builder.OpenElement(74, "span");
        builder.AddAttribute(75, "class", "d-block d-md-none");
        builder.AddContent(76, currentPeriodShort);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(77, "\r\n                            ");
        builder.OpenElement(78, "tr");
        builder.AddMarkupContent(79, "<td>Total Applications RECEIVED<sup>1</sup></td>\r\n                                ");
        builder.OpenElement(80, "td");
        builder.AddContent(81, mapItem.CurrentPeriodSubmitted);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(82, "\r\n                            ");
        // The breakdown rows go into InflightComponent as ChildContent instead of straight into
        // the table. The lambda captures mapItem and runs when that component renders.
        builder.OpenComponent<InflightComponent>(83);
        builder.AddAttribute(84, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenElement(85, "tr");
            inner.AddMarkupContent(86, "<td> - Digital Applications Received</td>\r\n                                    ");
            inner.OpenElement(87, "td");
            inner.AddContent(88, mapItem.CurrentPeriodSubmittedWeb);
            inner.CloseElement();
            inner.CloseElement();
            inner.AddMarkupContent(89, "\r\n                                ");
            inner.OpenElement(90, "tr");
            inner.AddMarkupContent(91, "<td> - Paper Applications Received</td>\r\n                                    ");
            inner.OpenElement(92, "td");
            inner.AddContent(93, mapItem.CurrentPeriodSubmittedPhonePaperOther);
            inner.CloseElement();
            inner.CloseElement();
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(94, "\r\n                            ");
        builder.OpenElement(95, "tr");
        builder.AddAttribute(96, "class", "apps-highlighted");
        builder.AddMarkupContent(97, "<td>Total Applications APPROVED</td>\r\n                                ");
        builder.OpenElement(98, "td");
        builder.AddContent(99, mapItem.CurrentPeriodApproved);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(100, "\r\n                            ");
        builder.OpenComponent<InflightComponent>(101);
        builder.AddAttribute(102, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenElement(103, "tr");
            inner.AddMarkupContent(104, "<td> - Digital Applications Approved</td>\r\n                                    ");
            inner.OpenElement(105, "td");
            inner.AddContent(106, mapItem.CurrentPeriodApprovedWeb);
            inner.CloseElement();
            inner.CloseElement();
            inner.AddMarkupContent(107, "\r\n                                ");
            inner.OpenElement(108, "tr");
            inner.AddMarkupContent(109, "<td> - Paper Applications Approved</td>\r\n                                    ");
            inner.OpenElement(110, "td");
            inner.AddContent(111, mapItem.CurrentPeriodApprovedPhonePaperOther);
            inner.CloseElement();
            inner.CloseElement();
        }));
        builder.CloseComponent();
        // Closes the activity table first, so the pending table becomes a sibling table rather
        // than a row inside it.
        builder.CloseElement();

        builder.AddMarkupContent(112, "\r\n\r\n                        ");
        builder.OpenElement(113, "table");
        builder.AddAttribute(114, "class", "pending-applications");
        builder.OpenElement(115, "tbody");
        builder.OpenElement(116, "tr");
        builder.AddMarkupContent(117, "<th>\r\n                                        Total Applications <span class=\"text-nowrap\">PENDING <sup>2</sup></span></th>\r\n                                    ");
        builder.OpenElement(118, "th");
        builder.AddContent(119, mapItem.PendingApplications);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(120, "\r\n\r\n                        ");
    }

    /// <summary>
    /// Builds tour step 2. It writes one row per current application tier item, then one per
    /// current promotion, then a TOTAL EARNINGS row. The total shows CurrentPeriodTotal from the
    /// map item rather than a sum of the rows above, so it matches the same figure in the summary
    /// column.
    /// </summary>
    private void BuildEarningsTable(RenderTreeBuilder builder, MapItem mapItem, string currentPeriodLong, string currentPeriodShort)
    {
        builder.OpenElement(121, "table");
        builder.AddAttribute(122, "class", "earnings-table mb-3");
        builder.AddAttribute(123, "data-title", "Here's what you earned!");
        builder.AddAttribute(124, "data-intro", "This is your estimated earnings for the current month.");
        builder.AddAttribute(125, "data-step", "2");

        builder.OpenElement(126, "tr");
        builder.AddMarkupContent(127, "<th>EARNINGS</th>\r\n                                ");
        builder.OpenElement(128, "th");
        builder.OpenElement(129, "span");
        builder.AddAttribute(130, "class", "d-none d-md-block");
        builder.AddContent(131, currentPeriodLong);
        builder.CloseElement();
        builder.AddMarkupContent(132, "\r\n                                    ");
        builder.OpenElement(133, "span");
        builder.AddAttribute(134, "class", "d-block d-md-none");
        builder.AddContent(135, currentPeriodShort);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        foreach (var tierItem in mapItem.CurrentApplicationTierItems)
        {
            builder.OpenElement(136, "tr");
            builder.OpenElement(137, "td");
            // MapTextHelper.GetApplicationTierItemText supplies the label for each tier item. Rows
            // keep the order of CurrentApplicationTierItems.
            builder.AddContent(138, MapTextHelper.GetApplicationTierItemText(tierItem));
            builder.CloseElement();
            builder.AddMarkupContent(139, "\r\n                                    ");
            builder.OpenElement(140, "td");
            builder.AddContent(141, tierItem.TierAmount.ToString("C0"));
            builder.CloseElement();
            builder.CloseElement();
        }

        foreach (var promotion in mapItem.CurrentPromotionItems)
        {
            builder.OpenElement(142, "tr");
            // Uses plain string equality, which is ordinal and case-sensitive. With pname=Bonus, a
            // promotion named Bonus is shaded but one named bonus is not.
            if (promotion.PromotionName == pname)
            {
                builder.OpenElement(143, "td");
                builder.AddAttribute(144, "style", "background-color:yellow");
                builder.AddContent(145, promotion.PromotionName);
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(146, "td");
                builder.AddContent(147, promotion.PromotionName);
                builder.CloseElement();
            }
            builder.OpenElement(148, "td");
            builder.AddContent(149, promotion.PromotionAmount.ToString("C0"));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(150, "tr");
        builder.AddMarkupContent(151, "<td>TOTAL EARNINGS</td>\r\n                                ");
        builder.OpenElement(152, "td");
        builder.AddContent(153, mapItem.CurrentPeriodTotal.ToString("C0"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Shows current-year gift card rewards: every detail line of every month in the current period
    /// year, then the year-to-date total. On failure it shows the same error block as
    /// BuildRewardHistory.
    /// </summary>
    private void BuildGiftCardRewardsTable(RenderTreeBuilder builder, MapItem mapItem, string currentPeriodYear)
    {
        // On a gift card failure this writes only an error block and returns before
        // _giftCardSummary, which is null then, is read.
        if (!string.IsNullOrEmpty(_giftCardErrorMessage))
        {
            builder.OpenElement(154, "div");
            builder.AddAttribute(155, "class", "my-4");
            builder.OpenComponent<ShowError>(156);
            builder.AddAttribute(157, "ErrorMessage", _giftCardErrorMessage);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        var giftCardSummary = _giftCardSummary!;
        // ToList makes a new list, so adding CurrentPeriodDetails leaves GiftHistory unchanged for
        // BuildRewardHistory, which reads it later.
        var summaryMonths = giftCardSummary.GiftHistory.ToList();
        summaryMonths.Add(giftCardSummary.CurrentPeriodDetails);
        // Filters by the map item's period year. Suppose history holds two months of this year and
        // three of last year, plus the current month. Then three entries remain: the two history
        // months and the current one.
        var currentYearMonths = summaryMonths
            .Where(x => x.SummaryYear == mapItem.CurrentPeriodYear)
            .ToList();

        builder.OpenElement(158, "table");
        builder.AddAttribute(159, "class", "rewards-table mb-3");
        builder.OpenElement(160, "tr");
        builder.AddMarkupContent(161, "<th>GIFT CARD REWARDS</th>\r\n                                    ");
        builder.OpenElement(162, "th");
        builder.OpenElement(163, "span");
        builder.AddContent(164, currentPeriodYear);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Months keep the order of GiftHistory, followed by the current month; nothing here sorts
        // them.
        foreach (var month in currentYearMonths)
        {
            foreach (var detail in month.SummaryDetails)
            {
                builder.OpenElement(165, "tr");
                builder.OpenElement(166, "td");
                builder.AddContent(167, detail.Name);
                builder.CloseElement();
                builder.AddMarkupContent(168, "\r\n                                            ");
                builder.OpenElement(169, "td");
                builder.AddContent(170, detail.Amount.ToString("C0"));
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.OpenElement(171, "tr");
        builder.AddMarkupContent(172, "<td>TOTAL REWARDS</td>\r\n                                    ");
        builder.OpenElement(173, "td");
        // YtdTotal comes straight from the response and is not summed from the rows above.
        builder.AddContent(174, giftCardSummary.YtdTotal.ToString("C0"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds tour step 3. It starts with a lifetime total, then adds one collapsible entry per
    /// payment year. Each year lists its paychecks, and each paycheck lists its compensation items.
    /// The toggle and inner classes are the hooks for the historical-table script started in
    /// OnAfterRenderAsync.
    /// </summary>
    private void BuildCompensationHistory(RenderTreeBuilder builder, MapItem mapItem)
    {
        builder.OpenElement(189, "div");
        builder.AddAttribute(190, "class", "historical-accordion-container");
        builder.AddAttribute(191, "data-title", "<strong>You're making history! </strong>");
        builder.AddAttribute(192, "data-intro", "This shows your total earnings during your participation in the <strong>CyviVel</strong>® Cash program as well as the history of earnings by month.");
        builder.AddAttribute(193, "data-step", "3");
        builder.AddMarkupContent(194, "<h5 class=\"historical-activity\">HISTORICAL <span class=\"text-nowrap\">ACTIVITY <sup>3</sup></span></h5>\r\n                            ");
        builder.OpenElement(195, "ul");
        builder.AddAttribute(196, "class", "historical-accordion-container");

        builder.OpenElement(197, "li");
        builder.OpenElement(198, "div");
        builder.AddAttribute(199, "class", "historical-header");
        builder.AddMarkupContent(200, "<div class=\"historical-left-header\"><strong>CyviVel&reg;</strong> Cash Earnings Paid to Date\r\n                                        </div>\r\n                                        ");
        builder.OpenElement(201, "div");
        builder.AddAttribute(202, "class", "historical-right-header");
        builder.AddContent(203, mapItem.LifeTimeCompensationTotal.ToString("C0"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Distinct keeps the order of first appearance, and initialization sorted
        // CompensationHistory newest first, so the years come out newest first. Example: payments
        // in months 3 and 1 of one year and month 12 of the year before give two year entries, the
        // later year first, holding months 3 then 1.
        var paymentYears = mapItem.CompensationHistory
            .Select(x => x.PaymentYear)
            .Distinct()
            .ToList();

        foreach (var paymentYear in paymentYears)
        {
            // Scans the whole history again for each year and keeps the sorted order. The year
            // header shows the Sum of these entries' Total values.
            var yearCompensations = mapItem.CompensationHistory
                .Where(x => x.PaymentYear == paymentYear)
                .ToList();

            builder.OpenElement(204, "li");
            builder.OpenElement(205, "div");
            builder.AddAttribute(206, "class", "toggle");
            builder.OpenElement(207, "div");
            builder.AddAttribute(208, "class", "d-flex");
            builder.OpenElement(209, "div");
            builder.AddAttribute(210, "class", "historical-left-header");
            builder.AddContent(211, paymentYear);
            builder.AddContent(212, " MineVik Earnings Paid");
            builder.CloseElement();
            builder.AddMarkupContent(213, "\r\n                                                ");
            builder.OpenElement(214, "div");
            builder.AddAttribute(215, "class", "historical-right-header");
            builder.AddContent(216, yearCompensations.Sum(x => x.Total).ToString("C0"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(217, "\r\n                                        ");
            builder.OpenElement(218, "ul");
            builder.AddAttribute(219, "class", "inner");

            foreach (var compensation in yearCompensations)
            {
                builder.OpenElement(220, "li");
                builder.OpenElement(221, "div");
                builder.AddAttribute(222, "class", "toggle");
                builder.OpenElement(223, "div");
                builder.AddAttribute(224, "class", "d-flex");
                builder.OpenElement(225, "div");
                builder.AddAttribute(226, "class", "historical-left-header");
                // PaymentMonth must be 1 to 12, or the DateTime constructor throws. The label uses
                // the short month name and the year.
                builder.AddContent(227, new DateTime(compensation.PaymentYear, compensation.PaymentMonth, 1).ToString("MMM yyyy"));
                builder.AddMarkupContent(228, "\r\n                                                                AA Paycheck\r\n                                                            ");
                builder.CloseElement();
                builder.AddMarkupContent(229, "\r\n                                                            ");
                builder.OpenElement(230, "div");
                builder.AddAttribute(231, "class", "historical-right-header");
                builder.AddContent(232, compensation.Total.ToString("C0"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(233, "\r\n                                                    ");
                builder.OpenElement(234, "div");
                builder.AddAttribute(235, "class", "inner");

                foreach (var compensationItem in compensation.CompensationItems)
                {
                    builder.OpenElement(236, "div");
                    builder.AddAttribute(237, "class", "d-flex");
                    builder.OpenElement(238, "div");
                    builder.AddAttribute(239, "class", "historical-left-header");
                    builder.AddContent(240, compensationItem.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(241, "\r\n                                                                ");
                    builder.OpenElement(242, "div");
                    builder.AddAttribute(243, "class", "historical-right-header");
                    // An item whose amount is zero or negative still shows its name, but its
                    // amount cell stays empty.
                    if (compensationItem.Amount > 0.0m)
                    {
                        builder.AddContent(244, compensationItem.Amount.ToString("C0"));
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds prior-year gift card history in the same accordion shape as compensation history. It
    /// shows a lifetime rewards total, one entry per earlier year, that year's months, and each
    /// month's detail lines. The current period year is left out because BuildGiftCardRewardsTable
    /// shows it. CurrentPeriodDetails is not in GiftHistory, so it never appears here.
    /// </summary>
    private void BuildRewardHistory(RenderTreeBuilder builder, MapItem mapItem)
    {
        if (!string.IsNullOrEmpty(_giftCardErrorMessage))
        {
            builder.OpenElement(245, "div");
            builder.AddAttribute(246, "class", "my-4");
            builder.OpenComponent<ShowError>(247);
            builder.AddAttribute(248, "ErrorMessage", _giftCardErrorMessage);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        var giftCardSummary = _giftCardSummary!;
        // GroupBy keeps the order in which each year first appears in GiftHistory, and months
        // inside a group keep their source order. Nothing here sorts them.
        var previousYears = giftCardSummary.GiftHistory
            .Where(x => x.SummaryYear != mapItem.CurrentPeriodYear)
            .GroupBy(x => x.SummaryYear)
            .ToList();

        builder.OpenElement(249, "div");
        builder.AddAttribute(250, "class", "historical-accordion-container");
        builder.OpenElement(251, "ul");
        builder.AddAttribute(252, "class", "historical-accordion-container");

        builder.OpenElement(253, "li");
        builder.OpenElement(254, "div");
        builder.AddAttribute(255, "class", "historical-header");
        builder.AddMarkupContent(256, "<div class=\"historical-left-header\">\r\n                                                Rewards Earned to Date\r\n                                            </div>\r\n                                            ");
        builder.OpenElement(257, "div");
        builder.AddAttribute(258, "class", "historical-right-header");
        builder.AddContent(259, giftCardSummary.LifeTimeTotal.ToString("C0"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        foreach (var yearGroup in previousYears)
        {
            // The group is materialized once, because it is read both to sum the year total and to
            // list the months.
            var yearMonths = yearGroup.ToList();

            builder.OpenElement(260, "li");
            builder.OpenElement(261, "div");
            builder.AddAttribute(262, "class", "toggle");
            builder.OpenElement(263, "div");
            builder.AddAttribute(264, "class", "d-flex");
            builder.OpenElement(265, "div");
            builder.AddAttribute(266, "class", "historical-left-header");
            builder.AddContent(267, yearGroup.Key);
            builder.AddContent(268, " Rewards");
            builder.CloseElement();
            builder.AddMarkupContent(269, "\r\n                                                    ");
            builder.OpenElement(270, "div");
            builder.AddAttribute(271, "class", "historical-right-header");
            // The year total is summed from the SummaryTotal of that year's months. LifeTimeTotal
            // above, by contrast, comes straight from the response.
            builder.AddContent(272, yearMonths.Sum(x => x.SummaryTotal).ToString("C0"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(273, "\r\n                                            ");
            builder.OpenElement(274, "ul");
            builder.AddAttribute(275, "class", "inner");

            foreach (var month in yearMonths)
            {
                builder.OpenElement(276, "li");
                builder.OpenElement(277, "div");
                builder.AddAttribute(278, "class", "toggle");
                builder.OpenElement(279, "div");
                builder.AddAttribute(280, "class", "d-flex");
                builder.OpenElement(281, "div");
                builder.AddAttribute(282, "class", "historical-left-header");
                builder.AddContent(283, new DateTime(month.SummaryYear, month.SummaryMonth, 1).ToString("MMM yyyy"));
                builder.CloseElement();
                builder.AddMarkupContent(284, "\r\n                                                                ");
                builder.OpenElement(285, "div");
                builder.AddAttribute(286, "class", "historical-right-header");
                builder.AddContent(287, month.SummaryTotal.ToString("C0"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(288, "\r\n                                                        ");
                builder.OpenElement(289, "div");
                builder.AddAttribute(290, "class", "inner");

                foreach (var detail in month.SummaryDetails)
                {
                    builder.OpenElement(291, "div");
                    builder.AddAttribute(292, "class", "d-flex");
                    builder.OpenElement(293, "div");
                    builder.AddAttribute(294, "class", "historical-left-header");
                    builder.AddContent(295, detail.Name);
                    builder.CloseElement();
                    builder.AddMarkupContent(296, "\r\n                                                                    ");
                    builder.OpenElement(297, "div");
                    builder.AddAttribute(298, "class", "historical-right-header");
                    // Same rule as in compensation history: a detail with a zero or negative
                    // amount shows an empty amount cell.
                    if (detail.Amount > 0.0m)
                    {
                        builder.AddContent(299, detail.Amount.ToString("C0"));
                    }
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds the tips panel that InflightComponent renders as child content. For tokenlite users
    /// the dictionary is empty, so the anchor has no href. Otherwise it points at the tips page
    /// relative to the base URI.
    /// </summary>
    private void BuildInflightTips(RenderTreeBuilder builder)
    {
        var tipsLinkAttributes = _hideNav
            ? new Dictionary<string, object>()
            : new Dictionary<string, object> { { "href", "my-earnings/tips-for-success" } };

        builder.OpenElement(303, "div");
        builder.AddAttribute(304, "class", "container mt-5");
        builder.OpenElement(305, "div");
        builder.AddAttribute(306, "class", "row gx-1 gy-5");
        builder.OpenElement(307, "div");
        builder.AddAttribute(308, "class", "col-12");
        builder.OpenElement(309, "div");
        builder.AddAttribute(310, "class", "action-box1 d-flex flex-column justify-content-center align-items-center p-4 h-100");
        builder.AddMarkupContent(311, "<img src=\"./assets/inflight/images/earnings-volume.png\" alt=\"Increase your volume\">\r\n                                ");
        builder.AddMarkupContent(312, "<p class=\"mt-3\">\r\n                                    Looking for tips on ways to potentially increase\r\n                                    your application volume?\r\n                                </p>\r\n                                ");
        builder.OpenElement(313, "a");
        // The splatted attributes come before class, and the dictionary holds only href, so the
        // fixed class always applies.
        builder.AddMultipleAttributes(314, tipsLinkAttributes);
        builder.AddAttribute(315, "class", "px-3 py-1 mt-2");
        builder.AddMarkupContent(316, "\r\n                                    OF COURSE\r\n                                    <img class=\"ms-3 d-inline\" src=\"./assets/inflight/images/white-right.png\" alt=\"Right white Arrow\">");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Builds two tiles: an app download anchor handled in code, and a static tile. The first
    /// anchor's href is the configured smart link, and it is dropped for tokenlite users.
    /// </summary>
    private void BuildTicketDownloads(RenderTreeBuilder builder)
    {
        var downloadLinkAttributes = _hideNav
            ? new Dictionary<string, object>()
            : new Dictionary<string, object> { { "href", _ticketMobileAppSmartDownloadLink } };

        builder.OpenElement(320, "div");
        builder.AddAttribute(321, "class", "container mt-5");
        builder.OpenElement(322, "div");
        builder.AddAttribute(323, "class", "row mb-4");
        builder.OpenElement(324, "div");
        builder.AddAttribute(325, "class", "col-12 col-md-6 md-3");
        builder.OpenElement(326, "div");
        builder.AddAttribute(327, "class", "d-flex flex-column justify-content-center align-items-center mw-100");
        builder.OpenElement(328, "a");
        builder.AddAttribute(329, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleTicketAppDownloadSmartLinkClick));
        // Prevent-default stops the browser from following the href, so navigation happens only in
        // HandleTicketAppDownloadSmartLinkClick, after the metric call. That handler still
        // navigates when _hideNav has removed the href.
        builder.AddEventPreventDefaultAttribute(330, "onclick", true);
        builder.AddMultipleAttributes(331, downloadLinkAttributes);
        builder.AddAttribute(332, "class", "border-0 p-0");
        builder.AddMarkupContent(333, "<img src=\"assets/ticket/images/roadshowtogotile-2.png\" alt=\"Download the New CyviVel® Cash App\">");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(334, "\r\n                        ");
        // The static tile opens a fixed document in a new tab. It logs no metric and ignores
        // _hideNav.
        builder.AddMarkupContent(335, "<div class=\"col-12 col-md-6 md-3\"><div class=\"d-flex flex-column justify-content-center align-items-center mw-100\"><a href=\"https://portal.example/UserFiles/Documents/Ticket/AA_TierTeaserLaunchEmail_v9.pdf\" target=\"_blank\" class=\"border-0 p-0\"><img src=\"assets/ticket/images/my-earnings-ticketing.png\" alt=\"Download the New CyviVel® Cash App\"></a></div></div>");
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Loads everything the page shows, in this order: role, download link, earnings map, history
    /// merge and sort, sync triggers, gift card summary. A failed map fetch sets the page-wide
    /// error, but the gift card call still runs. A failed gift card fetch sets only its own
    /// message, so the earnings still render. _isLoading turns false only after both fetches.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Any role other than tokenlite, including null, leaves the links in place.
        _hideNav = await UserSessionStorage.GetRole() == "tokenlite";

        // Reads the TicketMobileAppSmartDownloadLink key as a string; a missing key gives null.
        _ticketMobileAppSmartDownloadLink = Configuration.GetValue<string>("TicketMobileAppSmartDownloadLink");
        _mapItem = await MapClient.GetCaldadexMap();

        if (_mapItem is null)
        {
            _errorMessage = "Failed to retrieve My Earnings data.";
        }
        else
        {
            // PreviousCompensation joins the history only if it carries money or submissions, so
            // an all-zero entry never adds an empty paycheck row. Example: Total 0 with
            // ApplicationsSubmitted 2 is still added.
            if (_mapItem.PreviousCompensation.Total > decimal.Zero || _mapItem.PreviousCompensation.ApplicationsSubmitted > 0)
            {
                _mapItem.CompensationHistory.Add(_mapItem.PreviousCompensation);
            }

            // Sorts newest first, by year and then by month. BuildCompensationHistory relies on
            // this order both for the year list and for the months within each year.
            _mapItem.CompensationHistory = _mapItem.CompensationHistory
                .OrderByDescending(x => x.PaymentYear)
                .ThenByDescending(x => x.PaymentMonth)
                .ToList();
        }

        // Asks the sync service to refresh tier group and profile data. The page waits on no
        // result from these two calls.
        SyncService.TriggerRefreshPerformanceTierGroupItem();
        SyncService.TriggerRefreshMyInfo();

        var giftCardSummaryResponse = await GiftCardClient.GetSummary();
        // A null response, a set IsError flag and null Data all count as failure and get one
        // generic message.
        if(giftCardSummaryResponse is not null && !giftCardSummaryResponse.IsError && giftCardSummaryResponse.Data is not null)
        {
            _giftCardSummary = giftCardSummaryResponse.Data;
        }
        else
        {
            _giftCardErrorMessage = "Failed to load gift card rewards.";
        }
        _isLoading = false;

        // Requests a render with the loaded state. The framework also re-renders once this
        // lifecycle method completes.
        StateHasChanged();
    }

    /// <summary>
    /// Only flips the flag. The event callback made by EventCallback.Factory re-renders the
    /// component after the handler returns, which updates the max-height style and the reverse
    /// class.
    /// </summary>
    protected async Task ToggleMilestones()
    {
        _isShowingMilestones = !_isShowingMilestones;
    }

    /// <summary>
    /// Skips the first render, when the page may still show only the loading indicator without the
    /// tour or accordion markup. The two initializers then run once, on the next render. Both
    /// receive _id so they act on this instance's container.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender && !_hasInitializedContent)
        {
            _hasInitializedContent = true;
            await JsRuntime.InvokeVoidAsync("initializeIntroJsHints", _id);
            await JsRuntime.InvokeVoidAsync("initializeHistoricalTable", _id);
        }
    }

    private async Task HandleIntroJsStartClick()
    {
        // Passes the container id to the startIntroJs script function. The elements marked
        // data-step 1 to 3 by the table and history builders carry the tour's titles and texts.
        await JsRuntime.InvokeVoidAsync("startIntroJs", _id);
    }

    private async Task HandleTicketAppDownloadSmartLinkClick()
    {
        // The metric call is awaited first, so it completes or fails before NavigateTo sends the
        // user to the configured link.
        await CreateAppSmartDownloadLinkMetric("TicketAppDownloadSmartLink", "download-tkt-ma-map-button");
        Navigation.NavigateTo(_ticketMobileAppSmartDownloadLink);
    }

    /// <summary>
    /// Records a click metric. Its Screen is the current URI relative to the app base; for a page
    /// at the base plus my-earnings that value is my-earnings. The response is returned, but the
    /// click handler does not use it.
    /// </summary>
    private async Task<ApiResponse<MetricItem>> CreateAppSmartDownloadLinkMetric(string action, string elementName)
    {
        return await MetricService.CreateMetric(new MetricServiceRequest
        {
            Source = "up-caldadex",
            Screen = Navigation.ToBaseRelativePath(Navigation.Uri),
            Subscreen = null,
            Action = action,
            Notes = null,
            Target = elementName,
            ActionMetric = null,
            ApplicationVersion = "1.0.0"
        });
    }
}
