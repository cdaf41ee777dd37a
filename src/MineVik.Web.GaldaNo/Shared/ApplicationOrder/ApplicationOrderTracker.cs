/*
 * Renders a three-step order progress bar (Ordered, Shipped, Delivered) from an order's tracking
 * timestamps. OnInitializedAsync picks the current status from whichever dates are set. It then
 * builds one MilestoneProgressCircle per status, holding CSS classes, checkmark state and
 * formatted local times. BuildRenderTree only walks that list, so the list must be filled before
 * it can show anything. TrackingDetail must be set before initialization, because its dates are
 * read without a null check.
 */
using MineVik.Api.Models.ApplicationOrder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.ApplicationOrder;

public class ApplicationOrderTracker : ComponentBase
{
    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public ApplicationOrderTrackingDetailItem TrackingDetail { get; set; }
    
    private string _status { get; set; }
    /// <summary>
    /// Set to false at the end of OnInitializedAsync; the render code shown here never reads it.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    private List<MilestoneProgressCircle> _milestoneProgressCircles = new List<MilestoneProgressCircle>();
    
    public static class ApplicationOrderInternalTrackingStatuses
    {
        public const string Ordered = "Ordered";
        public const string Shipped = "Shipped";
        public const string Delivered = "Delivered";

        /// <summary>
        /// The order of this list sets the order of the circles. Initialization also relies on it
        /// when it assigns the ordered, shipped and delivered dates to indexes 0, 1 and 2.
        /// </summary>
        public static readonly ICollection<string> ValidStatuses = new List<string>
        {
            Ordered,
            Shipped,
            Delivered
        };
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "row " + Class);
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "col");
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "container");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "milestone-progress-container");
        // Each circle is a div whose classes join the status class with the active and current
        // flags; empty flags leave extra spaces, which HTML ignores.
        for (var i = 0; i < _milestoneProgressCircles.Count; i++)
        {
            var circle = _milestoneProgressCircles[i];
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "milestone-progress-circle " + circle.StatusClass + " " + circle.IsActiveClass + " " + circle.IsCurrentClass);
            if (circle.IsCheckmark)
            {
                __builder.AddMarkupContent(10, "<img src=\"assets/shared/images/support-icons/answer-tracker-checkmark.svg\">");
            }
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "milestone-progress-circle-description");
            __builder.OpenElement(13, "span");
            __builder.AddAttribute(14, "class", circle.StatusTextClass);
            __builder.AddContent(15, circle.StatusText);
            __builder.CloseElement();
            __builder.AddMarkupContent(16, " <br> ");
            __builder.OpenElement(17, "span");
            __builder.AddAttribute(18, "class", "fw-normal " + circle.AdditionalStatusTextClass);
            // The extra text is cast to MarkupString and inserted as raw HTML, which is what lets
            // the estimated-delivery text carry its <br />.
            __builder.AddContent(19, (MarkupString)circle.AdditionalStatusText);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // A connecting line goes between circles only, never after the last one. Three circles
            // therefore get two lines.
            if (i < _milestoneProgressCircles.Count - 1)
            {
                __builder.AddMarkupContent(20, "<div class=\"milestone-progress-line\"></div>");
            }
        }
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }
    
    /// <summary>
    /// Maps each status to the CSS class of its circle. A status that is not in this map gets an
    /// empty class during initialization.
    /// </summary>
    private static readonly Dictionary<string, string> s_appOrderStatusToClass = new Dictionary<string, string>
    {
        { ApplicationOrderInternalTrackingStatuses.Ordered, "milestone-progress-circle-received" },
        { ApplicationOrderInternalTrackingStatuses.Shipped, "milestone-progress-circle-inprogress" },
        { ApplicationOrderInternalTrackingStatuses.Delivered, "milestone-progress-circle-closed" }
    };
    
    /// <summary>
    /// Holds the display state of one circle. Every string defaults to empty so that the class
    /// concatenation in the render never meets null.
    /// </summary>
    class MilestoneProgressCircle
    {
        public bool IsCheckmark { get; set; }
        public string StatusText { get; set; } = string.Empty;
        public string StatusTextClass { get; set; } = string.Empty;
        public string AdditionalStatusText { get; set; } = string.Empty;
        public string AdditionalStatusTextClass { get; set; } = string.Empty;
        public string IsActiveClass { get; set; } = string.Empty;
        public string IsCurrentClass { get; set; } = string.Empty;
        public string StatusClass { get; set; } = string.Empty;
    }

    protected override async Task OnInitializedAsync()
    {
        // Delivered wins over Shipped, and Shipped wins over Ordered, no matter which earlier
        // dates are set. An order with a delivery date but no ship date still counts as Delivered.
        if (TrackingDetail.UtcDateDelivered.HasValue)
            _status = ApplicationOrderInternalTrackingStatuses.Delivered;
        else if (TrackingDetail.UtcDateShipped.HasValue)
            _status = ApplicationOrderInternalTrackingStatuses.Shipped;
        else
            _status = ApplicationOrderInternalTrackingStatuses.Ordered;

        // Starts a fresh list so that running initialization again cannot append duplicate
        // circles.
        _milestoneProgressCircles = new List<MilestoneProgressCircle>();
        for (var i = 0; i < ApplicationOrderInternalTrackingStatuses.ValidStatuses.Count(); i++)
        {
            var validStatus = ApplicationOrderInternalTrackingStatuses.ValidStatuses.ElementAt(i);
            var circle = new MilestoneProgressCircle
            {
                StatusText = validStatus,
                StatusClass = s_appOrderStatusToClass.ContainsKey(validStatus)
                    ? s_appOrderStatusToClass[validStatus]
                    : string.Empty
            };
            _milestoneProgressCircles.Add(circle);
            // This matches at only one index, so the inner loop runs once and marks the circles
            // added so far. Circles added after the match stay inactive.
            if (_status == validStatus)
            {
                // Example with status Shipped, so i is 1. Circles 0 and 1 become active, circle 0
                // gets a checkmark because 0 < 1, and circle 1 becomes current. With status
                // Delivered, all three are active, circles 0 and 1 get checkmarks as j < i, and
                // circle 2 gets one because it is last, so no circle is marked current.
                for (var j = 0; j <= i; j++)
                {
                    var updateCircle = _milestoneProgressCircles[j];
                    updateCircle.IsActiveClass = "active";
                    if (j < i)
                    {
                        updateCircle.IsCheckmark = true;
                    }
                    // The last circle takes a checkmark in place of the current marker, since a
                    // finished order has no step still in progress.
                    if (j == ApplicationOrderInternalTrackingStatuses.ValidStatuses.Count - 1)
                    {
                        updateCircle.IsCheckmark = true;
                    }
                    else if (j == i)
                    {
                        updateCircle.IsCurrentClass = "current";
                    }
                }
            }
        }

        if (_milestoneProgressCircles.Count() >= 1)
        {
            _milestoneProgressCircles[0].StatusTextClass = "fw-bold";
            // The order date is always shown in bold. It is converted to local time and formatted
            // as 24-hour time followed by the abbreviated month, day and year.
            _milestoneProgressCircles[0].AdditionalStatusText = TrackingDetail.UtcDateOrdered.ToLocalTime().ToString("HH:mm, MMM dd, yyyy");
            _milestoneProgressCircles[0].AdditionalStatusTextClass = "fw-normal";
        }

        if (_milestoneProgressCircles.Count() >= 2)
        {
            // The shipped circle gets its bold label and time only once a ship date exists;
            // otherwise it keeps just its status text.
            if (TrackingDetail.UtcDateShipped.HasValue)
            {
                _milestoneProgressCircles[1].StatusTextClass = "fw-bold";
                _milestoneProgressCircles[1].AdditionalStatusText = TrackingDetail.UtcDateShipped.Value.ToLocalTime().ToString("HH:mm, MMM dd, yyyy");
                _milestoneProgressCircles[1].AdditionalStatusTextClass = "fw-normal";
            }
        }

        if (_milestoneProgressCircles.Count() >= 3)
        {
            if (TrackingDetail.UtcDateDelivered.HasValue)
            {
                // The delivered branch leaves AdditionalStatusTextClass empty, so its time span
                // carries only the fw-normal class that the render always adds.
                _milestoneProgressCircles[2].StatusTextClass = "fw-bold";
                _milestoneProgressCircles[2].AdditionalStatusText = TrackingDetail.UtcDateDelivered.Value.ToLocalTime().ToString("HH:mm, MMM dd, yyyy");
            }
            else if (TrackingDetail.UtcEstimatedDeliveryDate.HasValue)
            {
                // With no delivery yet, an estimated date is shown in red bold text. Because the
                // render treats this text as markup, the <br /> breaks the line.
                _milestoneProgressCircles[2].AdditionalStatusText = "Estimated Delivery by <br /> " + TrackingDetail.UtcEstimatedDeliveryDate.Value.ToLocalTime().ToString("HH:mm, MMM dd, yyyy");
                _milestoneProgressCircles[2].AdditionalStatusTextClass = "text-danger fw-bold";
            }
        }

        _isLoading = false;
    }
}
