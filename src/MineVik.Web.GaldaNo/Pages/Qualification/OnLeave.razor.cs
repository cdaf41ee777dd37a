/*
 * Renders a page limited to users in the "local" role: a dynamic page title, then a DisplayContent
 * component given the content name "qualification-on-leave".
 */
using MineVik.Components.PageTitle;
using MineVik.Web.GaldaNo.Shared.Content;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Pages.Qualification;

[Authorize(Roles = "local")]
[Route("/qualification-on-leave")]
public class OnLeave : BaseGaldaNoAuthPage
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The base page renders first, so its output comes before the title and content.
        base.BuildRenderTree(builder);
        // Sequence numbers are fixed literals so Blazor's diffing can match frames between
        // renders.
        builder.OpenComponent<DynamicPageTitle>(0);
        builder.CloseComponent();

        builder.OpenComponent<DisplayContent>(1);
        builder.AddAttribute(2, "ApplicationVersion", "1.0.0");
        builder.AddAttribute(3, "ContentHttpFriendlyName", "qualification-on-leave");
        builder.CloseComponent();
    }
}
