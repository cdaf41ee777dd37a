/*
 * Renders a page for users in the local role. Its route segment selects which content item
 * DisplayContent shows, beneath a fixed browser title.
 */
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/c/{contentHttpFriendlyName}")]
    public class Content : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// The router fills this from the {contentHttpFriendlyName} segment, matching the name
        /// without regard to case, so a request to /c/faq arrives here as "faq".
        /// </summary>
        [Parameter]
        public string? ContentHttpFriendlyName { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(titleBuilder =>
            {
                titleBuilder.AddMarkupContent(2, "Travel Rewards | Sample Carrier");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            // Forwards the segment unchanged, so on every render DisplayContent gets it along with
            // the same version string.
            builder.OpenComponent<DisplayContent>(4);
            builder.AddAttribute(5, "ApplicationVersion", "1.0.0");
            builder.AddAttribute(6, "ContentHttpFriendlyName", ContentHttpFriendlyName);
            builder.CloseComponent();
        }
    }
}
