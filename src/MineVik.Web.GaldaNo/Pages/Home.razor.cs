/*
 * Builds the landing page for the local role at both / and /home. It shows a performance tier
 * summary, its milestones, a banner carousel and the welcome-page content item. One map summary
 * request starts during initialization, and its task is passed to both tier components, so they
 * share a single call instead of fetching twice.
 */
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.Content;
using MineVik.Components.PageTitle;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Web.GaldaNo.Shared.PerformanceTier;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/")]
    [Route("/home")]
    public class Home : BaseGaldaNoAuthPage
    {
        [Inject]
        private IMapClient MapClient { get; set; } = default!;

        /// <summary>
        /// Holds the request that is still running, not its result, and the child components await
        /// it themselves.
        /// </summary>
        private Task<ApiResponse<MapSummaryItem>> _mapSummaryItemTask { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");
            builder.OpenElement(2, "section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "container");
            builder.OpenComponent<PerformanceTierSummary>(5);
            builder.AddAttribute(6, "class", "mb-2");
            // This is the same task instance given to the milestones component below, and awaiting
            // one task twice does not repeat the request.
            builder.AddAttribute(7, "MapSummaryItemTask", _mapSummaryItemTask);
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n        ");
            builder.OpenComponent<PerformanceTierMilestones>(9);
            builder.AddAttribute(10, "class", "mb-4");
            builder.AddAttribute(11, "MapSummaryItemTask", _mapSummaryItemTask);
            builder.CloseComponent();
            builder.AddMarkupContent(12, "\r\n        ");
            builder.OpenComponent<HomepageBannerCarousel>(13);
            builder.AddAttribute(14, "class", "mb-3 mb-md-5");
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\r\n        ");
            builder.OpenComponent<DisplayContent>(16);
            builder.AddAttribute(17, "ApplicationVersion", "1.0.0");
            builder.AddAttribute(18, "ContentHttpFriendlyName", "welcome-page");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // Not awaited. With nothing awaited in the method, the assignment finishes at once, so
            // the task is set before the first render and the page does not wait for the map call
            // to appear.
            _mapSummaryItemTask = MapClient.GetCurrentSummary();
        }
    }
}
