/*
 * Builds the team page: a titled section holding two channel wrapper components. InflightComponent
 * wraps MeetTheTeam, and TicketComponent wraps MeetTheTeamTicket. Each child is passed as a
 * ChildContent render fragment, so the wrapper component decides whether and when its content
 * appears.
 */
using MineVik.Components.Channel;
using MineVik.Components.PageTitle;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Web.GaldaNo.Shared.Layouts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Pages.More;

[Authorize(Roles = "local")]
[Route("/more/team")]
[Layout(typeof(MoreLayout))]
public class Team : BaseGaldaNoAuthPage
{
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		base.BuildRenderTree(builder);

		builder.OpenComponent<DynamicPageTitle>(0);
		builder.CloseComponent();
		builder.AddMarkupContent(1, "\r\n\r\n");

		builder.OpenElement(2, "section");
		builder.AddAttribute(3, "class", "pt-5");
		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "sm-container");
		builder.AddMarkupContent(6, "<div class=\"section-title mb-4\"><h2 class=\"title\">Meet the team\r\n            </h2></div>\r\n        ");

		builder.OpenComponent<InflightComponent>(7);
		// The lambda builds into the wrapper's own builder, passed in as content, not into the
		// outer builder.
		builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MeetTheTeam>(9);
			content.CloseComponent();
		}));
		builder.CloseComponent();
		builder.AddMarkupContent(10, "\r\n        ");

		builder.OpenComponent<TicketComponent>(11);
		builder.AddAttribute(12, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenComponent<MeetTheTeamTicket>(13);
			content.CloseComponent();
		}));
		builder.CloseComponent();

		// Closes the container div and then the section, in the reverse order they were opened.
		builder.CloseElement();
		builder.CloseElement();
	}
}
