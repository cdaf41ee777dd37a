/*
 * Renders the help page for the local role by asking DisplayContent for the content item named
 * "help", beneath the dynamic page title.
 */
using MineVik.Components.PageTitle;
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/help")]
    public class Help : BaseGaldaNoAuthPage
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");
            builder.OpenComponent<DisplayContent>(2);
            builder.AddAttribute(3, "ApplicationVersion", "1.0.0");
            // The slug is hard-coded, unlike on the /c/ route page, so this page always shows the
            // same item.
            builder.AddAttribute(4, "ContentHttpFriendlyName", "help");
            builder.CloseComponent();
        }
    }
}
