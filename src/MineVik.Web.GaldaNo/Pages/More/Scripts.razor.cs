/*
 * Renders the /more/scripts page for users in the "local" role within MoreLayout, appending a page
 * title, the "more-scripts" content block and common questions after the base page's output.
 */
using MineVik.Components.PageTitle;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Web.GaldaNo.Shared.Layouts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Pages.More;

[Authorize(Roles = "local")]
[Route(template:"/more/scripts")]
[Layout(typeof(MoreLayout))]
public class Scripts : BaseGaldaNoAuthPage
{
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		base.BuildRenderTree(builder);
		// Sequence numbers stay literal constants so Blazor's diff can match these frames between
		// renders.
		builder.OpenComponent<DynamicPageTitle>(0);
		builder.CloseComponent();
		builder.AddMarkupContent(1, "\r\n\r\n");
		builder.OpenComponent<DisplayContent>(2);
		builder.AddAttribute(3, "ApplicationVersion", "1.0.0");
		builder.AddAttribute(4, "ContentHttpFriendlyName", "more-scripts");
		builder.CloseComponent();
		builder.OpenComponent<CommonQuestions>(5);
		builder.CloseComponent();
	}
}
