/*
 * Shows a leaderboard page for a station challenge: the user sees a loading spinner until
 * initialization finishes, and is sent home if the cutoff time has passed or their channel does
 * not match. OnInitializedAsync waits for the cascaded user info, then fetches the leaderboard and
 * stores either the data or an error message. It then clears _isLoading. BuildRenderTree reads
 * those three fields to choose a layout. With data, it shows a winner banner and two aligned
 * columns of station names and approved-application counts. On failure, it shows an error heading
 * instead of the columns.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Leaderboard;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Layouts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Pages.Microsites._2024;

[Authorize(Roles = "local")]
[Route("/m/2024/station-to-station")]
[Layout(typeof(MainLayout))]
public class StationToStation : BaseGaldaNoAuthPage
{
	[Inject]
	private ILeaderboardClient LeaderboardClient { get; set; }

	[Inject]
	private NavigationManager Navigation { get; set; }

	/// <summary>
	/// Stays null when the fetch fails. The winner banner and both ranking columns read from it.
	/// </summary>
	private LeaderboardStationToStation _leaderboard { get; set; }

	/// <summary>
	/// Set only when the response is null or flagged as an error. Any non-blank value replaces the
	/// ranking columns with an error heading.
	/// </summary>
	private string? _errorMessage { get; set; }

	/// <summary>
	/// Provided by an ancestor component and awaited in OnInitializedAsync to get the user's
	/// channel.
	/// </summary>
	[CascadingParameter]
	private Task<MyInfoItem> _myInfoItemTask { get; set; }

	/// <summary>
	/// Starts true, so the first render, which happens while OnInitializedAsync is still awaiting,
	/// shows only the spinner.
	/// </summary>
	private bool _isLoading { get; set; } = true;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The base page's output is built first, so this page's markup follows it.
		base.BuildRenderTree(builder);

		builder.OpenComponent<DynamicPageTitle>(0);
		builder.CloseComponent();
		builder.AddMarkupContent(1, "\r\n\r\n<link href=\"m/ticket/2024/station-to-station/css/overrides.css?v=3\" rel=\"stylesheet\">");

		// The early return stops the rest of the tree, which reads _leaderboard.Rankings, from
		// being built before initialization has finished.
		if (_isLoading)
		{
			builder.OpenElement(2, "div");
			builder.AddAttribute(3, "class", "container");
			builder.OpenComponent<ShowLoading>(4);
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		// This outer container stays open for the rest of the method and is closed by the final
		// CloseElement.
		builder.OpenElement(5, "div");
		builder.AddAttribute(6, "id", "station-to-station");
		builder.AddAttribute(7, "class", "container");

		builder.OpenElement(8, "div");
		builder.AddAttribute(9, "class", "row sunrays-bg justify-content-center text-center");
		builder.OpenElement(10, "div");
		builder.AddAttribute(11, "class", "col px-4");
		builder.OpenElement(12, "div");
		builder.AddAttribute(13, "class", "row p-4");
		builder.OpenElement(14, "div");
		builder.AddAttribute(15, "class", "col-12");
		builder.AddMarkupContent(16, "<img class=\"s2s-challenge-header\" src=\"m/ticket/2024/station-to-station/img/headline-text.png\">\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t\t\r\n\t\t\t\t\t\t<br>\r\n\t\t\t\t\t\t");
		builder.OpenElement(17, "div");
		builder.AddAttribute(18, "class", "s2s-header-container");
		builder.AddMarkupContent(19, "<img class=\"gold-medal-img\" src=\"m/ticket/2024/station-to-station/img/gold-medal-2024.png\">\r\n\t\t\t\t\t\t");
		builder.OpenElement(20, "h3");
		builder.AddAttribute(21, "class", "racing-sans-dark-gray");
		builder.AddMarkupContent(22, "\r\n\t\t\t\t\t\t\t\tCONGRATULATIONS ");
		// The first ranking entry is named as the winner. If the fetch failed, the
		// null-conditional yields null, so nothing is shown between the two text pieces.
		builder.AddContent(23, _leaderboard?.Rankings[0].DisplayHubId);
		builder.AddMarkupContent(24, " ON YOUR WELL-DESERVED VICTORY!\r\n\t\t\t\t\t\t");
		builder.CloseElement();
		builder.AddMarkupContent(25, "\r\n\t\t\t\t\t\t");
		builder.AddMarkupContent(26, "<p class=\"s2s-m-header-text\">\r\n\t\t\t\t\t\t\tThank you to everyone who\u00A0participated in this year’s <br><span class=\"s2s-text-kept-together\">Station-to-Station</span> Challenge.\u200B See where your station finished!\r\n\t\t\t\t\t\t</p>");
		builder.CloseElement();
		builder.CloseElement();
		builder.CloseElement();
		builder.AddMarkupContent(27, "\r\n\t\t\t\t<img class=\"leaderboard-img\" src=\"m/ticket/2024/station-to-station/img/leaderboard.png\">");
		builder.CloseElement();
		builder.CloseElement();

		builder.AddMarkupContent(28, "\r\n\t\t");
		builder.AddMarkupContent(29, "<div class=\"row justify-content-center text-center p-4\"><div class=\"col-12 p-4\"><br>\r\n\t\t\t\t<div class=\"blue-bevel-box header-text\"><p class=\"text-black\"><b>Note:</b> Rankings for each Skyline Air station scorecard category based on cumulative\r\n\t\t\t\t\t\tapproved applications since 2/1. Ranking of ties determined by year-to-date total approved\r\n\t\t\t\t\t\tapplications.\r\n\t\t\t\t\t</p></div></div></div>");

		// This branch runs only when no error was recorded. Names and counts go in separate
		// columns that line up row by row.
		if (string.IsNullOrWhiteSpace(_errorMessage))
		{
			builder.OpenElement(30, "div");
			builder.AddAttribute(31, "class", "row");

			builder.OpenElement(32, "div");
			builder.AddAttribute(33, "style", "max-width: 150px;text-align:right;margin-left:auto;");
			builder.AddAttribute(34, "class", "col-6");
			builder.OpenElement(35, "ol");
			builder.AddAttribute(36, "class", "leaderboard-list");
			builder.AddAttribute(37, "style", "text-align: right;");
			// Every iteration reuses sequence numbers 38 to 40, because Blazor's diffing expects
			// one fixed number per code position, not one per item.
			for (int rank = 0; rank < _leaderboard.Rankings.Count; rank++)
			{
				builder.OpenElement(38, "li");
				builder.AddAttribute(39, "class", "m-4 m-md-5 text-black");
				builder.AddContent(40, _leaderboard.Rankings[rank].DisplayHubId);
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.AddMarkupContent(41, "\r\n\t\t\t\t");

			builder.OpenElement(42, "div");
			builder.AddAttribute(43, "style", "max-width: 100px;margin-right:auto;");
			builder.AddAttribute(44, "class", "col-6");
			builder.OpenElement(45, "ul");
			builder.AddAttribute(46, "class", "no-bullets leaderboard-list");
			// The loop walks the same index order as the name list. With three rankings, the third
			// count sits beside the third name.
			for (int rank = 0; rank < _leaderboard.Rankings.Count; rank++)
			{
				builder.OpenElement(47, "li");
				builder.AddAttribute(48, "class", "m-4 m-md-5");
				builder.AddContent(49, _leaderboard.Rankings[rank].ApprovedApplications);
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
		}
		else
		{
			builder.OpenElement(50, "div");
			builder.AddAttribute(51, "class", "row");
			builder.OpenElement(52, "div");
			builder.AddAttribute(53, "class", "col text-center");
			builder.OpenElement(54, "h2");
			builder.AddAttribute(55, "class", "text-danger mb-3 mb-md-5");
			builder.AddContent(56, _errorMessage);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
		}

		builder.AddMarkupContent(57, "<div class=\"row\"><div class=\"col text-center\"><a href=\"https://cashportal.example/UserFiles/Documents/Ticket/Final-(1.30.2024)_Skyline_Air_Airport-Agents-Q1_2024_Application_Competition-Terms-and-Conditions_V.2_withimage.pdf\" target=\"_blank\"><img src=\"m/ticket/2024/station-to-station/img/view-tc.png\" class=\"btn-terms-and-conditions\"></a></div></div>\r\n\t\t");
		builder.AddMarkupContent(58, "<div class=\"row pt-4 bottom-border-part\"><div class=\"col text-center\"><img class=\"display-desktop foam-finger-container-desktop\" src=\"m/ticket/2024/station-to-station/img/foam-finger-desktop.png\">\r\n\t\t\t\t<img class=\"display-mobile foam-finger-container-mobile\" src=\"m/ticket/2024/station-to-station/img/foam-finger-mobile.png\"></div></div>");

		// Closes the container opened for the station-to-station div.
		builder.CloseElement();
	}

	protected override async Task OnInitializedAsync()
	{
		// The cutoff is four hours after midnight of the end date, and it is compared against
		// UtcNow. Once it has passed, the user is sent to the root path.
		DateTime endDate = new DateTime(2024, 5, 15);
		endDate = endDate.AddHours(4);

		if (DateTime.UtcNow > endDate)
		{
			Navigation.NavigateTo("/", false, false);
		}

		// Waits for the cascaded user info before the channel check.
		MyInfoItem myInfoItem = await _myInfoItemTask;

		// Missing user info becomes "Unknown", which fails the channel comparison and leads to the
		// redirect.
		string channel = (myInfoItem?.ChannelName ?? "Unknown");
		if (channel != "Ticket")
		{
			Navigation.NavigateTo("/", false, false);
		}

		ApiResponse<LeaderboardStationToStation> leaderboardResponse = await LeaderboardClient.GetStationToStationLeaderboard();
		// A null response and an error response both take the error path and leave _leaderboard
		// null.
		if (leaderboardResponse != null && !leaderboardResponse.IsError)
		{
			_leaderboard = leaderboardResponse.Data;
		}
		else
		{
			_errorMessage = "Failed to load station rankings.";
		}

		// Checked only when data loaded. An empty CupCategory sends the user home with forceLoad
		// set, so the browser does a full page load instead of client-side routing.
		if (_leaderboard != null && string.IsNullOrEmpty(_leaderboard.CupCategory))
		{
			Navigation.NavigateTo("/", true);
		}

		// Cleared last, so the render after initialization shows either the loaded state or the
		// error state.
		_isLoading = false;
	}
}
