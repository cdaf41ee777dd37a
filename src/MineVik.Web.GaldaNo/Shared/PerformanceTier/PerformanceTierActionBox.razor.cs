/*
 * Shows the user's current performance tier, a progress gauge and how many more approved
 * applications reach the next tier. OnInitializedAsync awaits the cascaded tier group and user
 * info, then picks the current tier and, unless it is the last one, the next tier. OnParametersSet
 * recomputes the remaining count when the approved total changes, and BuildRenderTree draws
 * everything from those fields. Rendering is skipped until both cascaded values are present.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.PerformanceTier;
using MineVik.Components;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.PerformanceTier;

/// <summary>
/// The PerformanceTierActionBox
/// </summary>
public class PerformanceTierActionBox : BaseComponent
{
    /// <summary>
    /// Gets or sets the Class.
    /// </summary>
    [Parameter]
    public string Class { get; set; }


    /// <summary>
    /// Gets or sets the performance tier group item task.
    /// </summary>
    [CascadingParameter] private Task<PerformanceTierGroupItem> _performanceTierGroupItemTask { get; set; }

    /// <summary>
    /// Resolved from the cascaded task in OnInitializedAsync; stays null if that task yields null.
    /// </summary>
    private PerformanceTierGroupItem _performanceTierGroupItem { get; set; }

    /// <summary>
    /// Current tier, taken by CurrentPerformanceTierIndex; set only when the tier group and user
    /// info both loaded.
    /// </summary>
    private PerformanceTierItem _currentPerformanceTierItem { get; set; }
    /// <summary>
    /// Stays null when the current tier is the last in the list, and every "next tier" branch below
    /// keys off that null.
    /// </summary>
    private PerformanceTierItem _nextPerformanceTierItem { get; set; }

    /// <summary>
    /// Gets or sets the total application approved count.
    /// </summary>
    [Parameter]
    public int CurrentTotalApplicationsApproved { get; set; }

    /// <summary>
    /// Gets or sets the total applications approved needed to reach the apps approved to go.
    /// </summary>
    private int _togoApplicationsApproved { get; set; }

    /// <summary>
    /// Gets or sets the my info item task.
    /// </summary>
    [CascadingParameter] private Task<MyInfoItem> _myInfoItemTask { get; set; }

    /// <summary>
    /// Gets or sets the my info item.
    /// </summary>
    private MyInfoItem _myInfoItem { get; set; }

    [Inject]
    private IMapClient MapClient { get; set; }

    /// <summary>
    /// Both cascaded tasks are awaited before any tier is chosen, so the tier fields are filled
    /// only once both results are known.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _performanceTierGroupItem = await _performanceTierGroupItemTask;
        _myInfoItem = await _myInfoItemTask;
        // A null for either value sets the error message and leaves every tier field unset, which
        // BuildRenderTree's guard then relies on.
        if (_performanceTierGroupItem == null || _myInfoItem == null)
        {
            ErrorMessage = "Failed to load current tier progress.";
        }
        else
        {
            // ElementAt needs CurrentPerformanceTierIndex to lie within PerformanceTiers, or it
            // throws.
            _currentPerformanceTierItem =
                _performanceTierGroupItem.PerformanceTiers.ElementAt(_performanceTierGroupItem
                    .CurrentPerformanceTierIndex);
            // With 3 tiers, index 2 is the last (Count 3 minus 1), so no next tier is chosen;
            // index 0 takes element 1 as the next tier.
            if (_performanceTierGroupItem.CurrentPerformanceTierIndex !=
                _performanceTierGroupItem.PerformanceTiers.Count() - 1)
            {
                _nextPerformanceTierItem =
                    _performanceTierGroupItem.PerformanceTiers.ElementAt(_performanceTierGroupItem
                        .CurrentPerformanceTierIndex + 1);
            }

            if (_nextPerformanceTierItem != null)
            {
                // Example: next tier needs 10 approvals and 7 are approved, so 3 remain.
                _togoApplicationsApproved =
                    _nextPerformanceTierItem.MinApprovals - CurrentTotalApplicationsApproved;
            }
        }

        // Cleared on both the error path and the success path.
        IsLoading = false;
    }

    /// <summary>
    /// Recomputes the remaining count after later parameter updates. Before initialization has
    /// chosen a next tier it does nothing, and the first value comes from OnInitializedAsync.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (_nextPerformanceTierItem != null)
        {
            _togoApplicationsApproved = _nextPerformanceTierItem.MinApprovals - CurrentTotalApplicationsApproved;
        }
    }

    /// <summary>
    /// Renders the current tier, the gauge and what is left to reach the next tier.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        base.BuildRenderTree(builder);

        // Returns while loading or after a failed load. This also keeps
        // _currentPerformanceTierItem, which is set only on success, from being dereferenced while
        // null.
        if (_myInfoItem == null || _performanceTierGroupItem == null)
        {
            return;
        }

        // The friendly name builds CSS class names and image file names; the plain type name is
        // the text shown. For example, "gold" gives bg-gold-1-gradient and gold-wings-lg.png.
        var tierName = _currentPerformanceTierItem.PerformanceTierTypeFriendlyName;
        // Each word goes on its own line. "Gold Plus" becomes "Gold<br/>Plus".
        var tierNameParts = _currentPerformanceTierItem.PerformanceTierTypeName.Split(" ", StringSplitOptions.None);
        if (tierNameParts.Length == 1)
        {
            // A one-word name gets a trailing break, so it carries one line break just like a
            // two-word name.
            tierNameParts[0] += "<br/>";
        }

        // MarkupString makes the joined <br/> tags render as HTML instead of escaped text.
        var tierNameMarkup = (MarkupString)string.Join("<br/>", tierNameParts);

        // The sequence numbers are fixed literals so Blazor's diff matches frames across renders.
        // The two branches below use separate ranges (32–50 and 51–53).
        builder.OpenElement(0, "div");
        // Uses the per-instance id, so several boxes on one page get distinct ids.
        builder.AddAttribute(1, "id", _id);
        builder.AddAttribute(2, "class",
            $"tier-action-box bg-{tierName}-1-gradient color-{tierName}-tier-summary d-flex flex-column align-items-center pt-2 {Class}");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class",
            "tier-status-container justify-content-between align-items-lg-center d-flex flex-row flex-lg-column");

        // This image shows below the lg breakpoint and the next one only from lg up. Each loads a
        // different file from the user's channel folder.
        builder.OpenElement(5, "img");
        builder.AddAttribute(6, "class", "d-inline-block d-lg-none tier-icon tier-icon-md ms-2 ms-lg-0");
        builder.AddAttribute(7, "src",
            $"assets/{_myInfoItem.ChannelName}/images/performance-tier/{tierName}-wings-lg.png");
        builder.AddAttribute(8, "alt", tierName + " Wings");
        builder.CloseElement();

        builder.AddMarkupContent(9, "\r\n            ");

        builder.OpenElement(10, "img");
        builder.AddAttribute(11, "class", "d-none d-lg-inline-block tier-icon tier-icon-md ms-2 ms-lg-0");
        builder.AddAttribute(12, "src",
            $"assets/{_myInfoItem.ChannelName}/images/performance-tier/{tierName}-wings-lg-2.png");
        builder.AddAttribute(13, "alt", tierName + " Wings");
        builder.CloseElement();

        builder.AddMarkupContent(14, "\r\n            ");

        builder.OpenElement(15, "span");
        builder.AddAttribute(16, "class",
            "tier-status d-inline-block text-end text-lg-center me-2 me-lg-0 mt-2 my-lg-3");
        builder.AddMarkupContent(17, "\r\n                You're at ");
        builder.OpenElement(18, "strong");
        builder.AddContent(19, tierNameMarkup);
        builder.CloseElement();
        builder.AddContent(20, " tier ($");
        // N0 formats with the current culture's group separators and no decimals, e.g. 1250 shows
        // as "1,250".
        builder.AddContent(21, _currentPerformanceTierItem.PaymentPerApproval.ToString("N0"));
        builder.AddMarkupContent(22, " each)\r\n            ");
        builder.CloseElement();

        builder.CloseElement();

        builder.AddMarkupContent(23, "\r\n        ");

        // The gauge gets the approved total plus the current and next tier minimums.
        builder.OpenComponent<PerformanceTierGauge>(24);
        builder.AddAttribute(25, "Class", $"performance-gauge-{tierName} align-self-center mb-2");
        builder.AddAttribute(26, "CurrentApplicationsApproved", CurrentTotalApplicationsApproved);
        builder.AddAttribute(27, "CurrentTierMinApplicationsApproved", _currentPerformanceTierItem.MinApprovals);
        // With no next tier the gauge receives -1 for the next minimum.
        builder.AddAttribute(28, "NextTierMinApplicationsApproved", _nextPerformanceTierItem?.MinApprovals ?? -1);
        builder.CloseComponent();

        builder.AddMarkupContent(29, "\r\n        ");

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "d-flex w-100");

        // Below the top tier, shows the remaining count beside the next tier's name; at the top
        // tier, shows a fixed message instead.
        if (_nextPerformanceTierItem != null)
        {
            var nextTierName = _nextPerformanceTierItem.PerformanceTierTypeFriendlyName;
            var nextTierNameParts = _nextPerformanceTierItem.PerformanceTierTypeName.Split(" ", StringSplitOptions.None);
            // Unlike the current tier, a one-word next-tier name is left without a trailing break.
            if (nextTierNameParts.Length > 1)
            {
                // For "Gold Plus" this yields "<span
                // class='tier-to-go-tier-descriptor'>Gold</span><br/>Plus".
                nextTierNameParts[0] = "<span class='tier-to-go-tier-descriptor'>" + nextTierNameParts[0] + "</span>";
            }

            var nextTierNameMarkup = (MarkupString)string.Join("<br/>", nextTierNameParts);

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class",
                $"tier-to-go-current p-1 bg-{tierName}-2 color-{tierName}-tier-to-go-current d-inline-block d-md-flex align-items-start justify-content-start position-relative");

            builder.OpenElement(34, "h5");
            builder.AddAttribute(35, "class", "tier-apps-approved-to-go-count d-inline-block mb-0 mx-2");
            builder.AddContent(36, _togoApplicationsApproved);
            builder.CloseElement();

            builder.AddMarkupContent(37, "\r\n                    ");

            builder.OpenElement(38, "span");
            builder.AddAttribute(39, "class", "tier-apps-approved-to-go my-auto d-inline-block");
            builder.AddMarkupContent(40, "\r\n                        more <br>\r\n                        approved app");
            // Only counts above 1 get the plural: 3 gives "apps", while 1 or 0 gives "app".
            builder.AddContent(41, _togoApplicationsApproved > 1 ? "s" : string.Empty);
            builder.CloseElement();

            builder.AddMarkupContent(42, "\r\n                    ");

            builder.OpenElement(43, "div");
            builder.AddAttribute(44, "class",
                $"tier-to-go-current-triangle bg-{tierName}-2 color-{tierName}-tier-to-go-current");
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(45, "\r\n                ");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class",
                $"tier-to-go-tier p-1 bg-{nextTierName}-1-gradient color-{nextTierName}-tier-to-go-tier d-flex justify-content-end");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "text-center");
            builder.AddContent(50, nextTierNameMarkup);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // Top-tier branch: one full-width block holding the fixed message.
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class",
                $"tier-to-go-current w-100 p-1 bg-{tierName}-2 color-{tierName}-tier-to-go-current d-flex align-items-center justify-content-center");
            builder.AddMarkupContent(53,
                "<p class=\"text-center tier-to-go-highest-earnings-level mb-0\"><strong>You are earning at the highest level!</strong></p>");
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Set once per instance from a new GUID, so the id stays the same across re-renders.
    /// </summary>
    private string _id { get; } = $"{nameof(PerformanceTierActionBox)}_{Guid.NewGuid()}";
}
