/*
 * Serves a campaign page whose body comes from the DisplayContent component, loaded by its content
 * name, after an access check. OnInitializedAsync awaits the cascaded user info. Users whose
 * channel is not "InFlight" are sent to the root path. Users in that channel who are not mainline
 * are sent with a full page load to an external document.
 */
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Web.GaldaNo.Shared.Layouts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Pages.Microsites;

[Authorize(Roles = "local")]
[Route("/m/spread-your-wings-2023")]
[Layout(typeof(EmptyAuthLayout))]
public class SpreadYourWings : BaseGaldaNoAuthPage
{
	[Inject]
	private NavigationManager Navigation { get; set; }

	[Inject]
	private ISimplyBookMeClient SimplyBookMeClient { get; set; }

	[CascadingParameter]
	private Task<MyInfoItem> _myInfoItemTask { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		base.BuildRenderTree(builder);

		builder.OpenComponent<DynamicPageTitle>(0);
		builder.CloseComponent();
		builder.AddMarkupContent(1, "\r\n\r\n<link href=\"/SpreadYourWings/assets/css/styles.css\" rel=\"stylesheet\">\r\n\r\n");

		builder.OpenComponent<DisplayContent>(2);
		builder.AddAttribute(3, "ApplicationVersion", "1.0.0");
		builder.AddAttribute(4, "ContentHttpFriendlyName", "spread-your-wings-2023");
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		MyInfoItem myInfoItem = await _myInfoItemTask;

		// Missing user info falls back to "Unknown", which fails the channel test.
		string channel = (myInfoItem?.ChannelName ?? "Unknown");
		if (channel != "InFlight")
		{
			Navigation.NavigateTo("/", false, false);
			// Returning here skips the mainline check for users already being redirected.
			return;
		}

		// A null info item or a false IsMainline both count as not mainline.
		bool isMainline = myInfoItem?.IsMainline == true;
		if (!isMainline)
		{
			Navigation.NavigateTo("https://cashportal.example/UserFiles/Documents/Inflight/1918_SA_SYW_Regional_TCs_v3.pdf", true);
		}
	}
}
