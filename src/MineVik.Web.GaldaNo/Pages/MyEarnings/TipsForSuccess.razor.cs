/*
 * Renders a page that shows a dynamic title and then one content block, picked by a fixed name and
 * version.
 */
using MineVik.Components.PageTitle;
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;

namespace MineVik.Web.GaldaNo.Pages.MyEarnings
{
#nullable disable
    /// <summary>
    /// Only users in the "local" role can reach this route.
    /// </summary>
    [Authorize(Roles = "local")]
    [Route("/my-earnings/tips-for-success")]
    public class TipsForSuccess : BaseGaldaNoAuthPage
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The base markup renders first, so the title and content come after it.
            base.BuildRenderTree(__builder);
            __builder.OpenComponent<DynamicPageTitle>(0);
            __builder.CloseComponent();
            __builder.AddMarkupContent(1, "\r\n\r\n");
            __builder.OpenComponent<DisplayContent>(2);
            __builder.AddAttribute(3, "ApplicationVersion", "1.0.0");
            // Picks which content block DisplayContent shows.
            __builder.AddAttribute(4, "ContentHttpFriendlyName", "sales-tips-faq-content");
            __builder.CloseComponent();
        }
    }
}
