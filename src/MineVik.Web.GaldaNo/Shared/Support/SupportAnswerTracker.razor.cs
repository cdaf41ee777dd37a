using MineVik.Web.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.Support;

/// <summary>
/// The SupportAnswerTracker class
/// </summary>
public class SupportAnswerTracker : ComponentBase
{
    /// <summary>
    /// Gets or sets the class
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Gets or sets the support ticket status.
    /// </summary>
    [Parameter]
    public string Status { get; set; }

    /// <summary>
    /// OnInitializedAsync
    /// </summary>
    /// <returns></returns>
    protected override async Task OnParametersSetAsync()
    {
        _milestoneProgressCircles = new List<MilestoneProgressCircle>();

        for (int i = 0; i < ConstantsLite.SupportTicketStatuses.ValidStatuses.Count(); i++)
        {
            var status = ConstantsLite.SupportTicketStatuses.ValidStatuses.ElementAt(i);
            var milestoneProgressCircle = new MilestoneProgressCircle
            {
                StatusText = status,
                StatusClass = s_supportTicketStatusToClass.ContainsKey(status)
                    ? s_supportTicketStatusToClass[status]
                    : string.Empty
            };

            _milestoneProgressCircles.Add(milestoneProgressCircle);

            if (Status == status)
            {
                // Mark every previous milestone active.
                for (int j = 0; j <= i; j++)
                {
                    var previousMilestoneProgressCircle = _milestoneProgressCircles[j];
                    previousMilestoneProgressCircle.IsActiveClass = "active";

                    // only the completed statuses have a checkmark
                    if (j < i)
                    {
                        previousMilestoneProgressCircle.IsCheckmark = true;
                    }

                    // final status gets the checkmark
                    if (j == ConstantsLite.SupportTicketStatuses.ValidStatuses.Count - 1)
                    {
                        previousMilestoneProgressCircle.IsCheckmark = true;
                    }
                    // only the actual status gets the current class
                    else if (j == i)
                    {
                        previousMilestoneProgressCircle.IsCurrentClass = "current";
                    }
                }
            }
        }

        _isLoading = false;
    }

    /// <summary>
    /// Renders the milestone circles joined by progress lines.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row " + Class);
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "col");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "container");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "milestone-progress-container");

        for (int i = 0; i < _milestoneProgressCircles.Count; i++)
        {
            var circle = _milestoneProgressCircles[i];

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class",
                $"milestone-progress-circle {circle.StatusClass} {circle.IsActiveClass} {circle.IsCurrentClass}");

            if (circle.IsCheckmark)
            {
                builder.AddMarkupContent(10,
                    "<img src=\"assets/shared/images/support-icons/answer-tracker-checkmark.svg\">");
            }

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "milestone-progress-circle-description");
            builder.AddContent(13, circle.StatusText);
            builder.CloseElement();
            builder.CloseElement();

            // every circle but the last is followed by a line
            if (i < _milestoneProgressCircles.Count - 1)
            {
                builder.AddMarkupContent(14, "<div class=\"milestone-progress-line\"></div>");
            }
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private bool _isLoading { get; set; } = true;
    private List<MilestoneProgressCircle> _milestoneProgressCircles = new List<MilestoneProgressCircle>();

    private static readonly Dictionary<string, string> s_supportTicketStatusToClass =
        new Dictionary<string, string>
        {
            { "Received", "milestone-progress-circle-received" },
            { "In Progress", "milestone-progress-circle-inprogress" },
            { "Closed", "milestone-progress-circle-closed" }
        };

    private class MilestoneProgressCircle
    {
        /// <summary>
        /// Gets or sets whether circle should have a check mark.
        /// </summary>
        public bool IsCheckmark { get; set; }

        /// <summary>
        /// Gets or sets the status text.
        /// </summary>
        public string StatusText { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the class to apply.
        /// </summary>
        public string IsActiveClass { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the is current class.
        /// </summary>
        public string IsCurrentClass { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the status class to apply.
        /// </summary>
        public string StatusClass { get; set; } = string.Empty;
    }
}
