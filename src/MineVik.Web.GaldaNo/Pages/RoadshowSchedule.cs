/*
 * Shows one hub's roadshow events grouped by day, with a dropdown to switch hubs and a button per
 * event that adds it to or removes it from the user's calendar. OnInitializedAsync awaits the
 * cascaded user info, sends any channel other than "InFlight" to the home page, and otherwise
 * calls LoadSchedule. LoadSchedule fetches the schedule and then the hub list, sorts both, and
 * selects the first hub. BuildRenderTree reads the shared fields and picks one of four branches:
 * loading, load error, schedule, or an empty-state image. HandleChangeHub rebuilds the day list
 * for a new hub, while SignIn and Delete flip IsSignedUp on the cached event so its button label
 * toggles without a refetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.Shared.Data.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MineVik.Web.GaldaNo.Pages;

[Authorize(Roles = "local")]
[Route("/roadshow-schedule")]
public class RoadshowSchedule : BaseGaldaNoAuthPage
{
	[Inject] private NavigationManager Navigation { get; set; }
	[Inject] private IRoadShowClient RoadShowClient { get; set; }

	/// <summary>
	/// Supplied by an ancestor component; a null result makes the channel "Unknown", which
	/// redirects the user.
	/// </summary>
	[CascadingParameter]
	private Task<MyInfoItem> _myInfoItemTask { get; set; }

	/// <summary>
	/// Starts true, so the first render shows the spinner before OnInitializedAsync completes.
	/// </summary>
	private bool _isLoading = true;
	/// <summary>
	/// Set only when either fetch fails. ClearErrorMessage does not reset it, and this branch
	/// renders no reload link.
	/// </summary>
	private string _loadingErrorMessage { get; set; }

	private IEnumerable<RoadShowEventItem> _roadshowEventItems { get; set; }
	/// <summary>
	/// Holds one item per calendar day for the selected hub and serves as the day headers. It
	/// starts empty, so the Any() call in BuildRenderTree works before any hub is chosen.
	/// </summary>
	private IEnumerable<RoadShowEventItem> _selectedHubDays { get; set; } = Enumerable.Empty<RoadShowEventItem>();
	private IEnumerable<DropDownListItem> _roadShowDropdown { get; set; }
	/// <summary>
	/// Holds the error from a calendar action. It is shown above the dropdown with a reload link
	/// and cleared at the start of each action.
	/// </summary>
	private string _errorMessage { get; set; }

	/// <summary>
	/// Holds the dropdown value of the current hub, which is compared with each event's HubId.
	/// </summary>
	private string _selectedHub { get; set; }
	private string _hubName { get; set; }
	private string _hubId { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		base.BuildRenderTree(builder);

		builder.OpenComponent<DynamicPageTitle>(0);
		builder.CloseComponent();

		// The loading state wins over everything else, so nothing else renders until both fetches
		// have returned.
		if (_isLoading)
		{
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "container");
			builder.OpenComponent<ShowLoading>(3);
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		if (!string.IsNullOrWhiteSpace(_loadingErrorMessage))
		{
			builder.OpenElement(4, "div");
			builder.AddAttribute(5, "class", "container");
			builder.OpenComponent<ShowError>(6);
			builder.AddAttribute(7, "ErrorMessage", _loadingErrorMessage);
			builder.CloseComponent();
			builder.CloseElement();
			return;
		}

		// A null list, before any successful load, and an empty list both fall through to the
		// empty-state image at the end.
		if (_roadshowEventItems != null && _roadshowEventItems.Any())
		{
			builder.AddMarkupContent(8, "<section class=\"page-title mb-5\"><div class=\"container\"><h3 class=\"title\">ROADSHOW SCHEDULE</h3></div></section>");

			builder.OpenElement(9, "div");
			builder.AddAttribute(10, "class", "container");
			builder.OpenElement(11, "div");
			builder.AddAttribute(12, "class", "row justify-content-center mb-3");
			builder.OpenElement(13, "div");
			builder.AddAttribute(14, "class", "col-12 col-md-8");

			if (!string.IsNullOrEmpty(_errorMessage))
			{
				builder.OpenElement(15, "p");
				builder.AddAttribute(16, "class", "text-danger");
				builder.AddContent(17, _errorMessage);
				builder.AddContent(18, " ");
				builder.OpenElement(19, "span");
				builder.AddAttribute(20, "role", "button");
				builder.AddAttribute(21, "class", "text-decoration-underline");
				// The link reruns LoadSchedule, which fetches both the schedule and the hub list
				// again.
				builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadSchedule));
				builder.AddContent(23, "Reload Schedule.");
				builder.CloseElement();
				builder.CloseElement();
			}

			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "mb-3");

			builder.OpenElement(26, "div");
			builder.AddAttribute(27, "class", "row");
			builder.OpenElement(28, "div");
			builder.AddAttribute(29, "class", "col-12 px-0");
			builder.OpenElement(30, "select");
			builder.AddAttribute(31, "class", "form-select roadshowschedule-select text-purple fw-bold mb-4");
			// Options follow the Text order set in LoadSchedule. None is marked selected, so the
			// browser shows the first option, which is the hub LoadSchedule selects.
			builder.AddAttribute(32, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleChangeHub));
			foreach (var hub in _roadShowDropdown)
			{
				builder.OpenElement(33, "option");
				builder.AddAttribute(34, "value", hub.Value);
				builder.AddContent(35, hub.Text);
				builder.CloseElement();
			}
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			// A hub whose events yield no days gets this message instead of day rows.
			if (!_selectedHubDays.Any())
			{
				builder.AddMarkupContent(36, "<div class=\"roadshowschedule-day-row row px-lg-4 py-3\"><div class=\"col-12\">There are no events scheduled at this time.</div></div>");
			}

			foreach (var day in _selectedHubDays)
			{
				builder.OpenElement(37, "div");
				builder.AddAttribute(38, "class", "roadshowschedule-day-row row px-lg-4 py-3");
				builder.OpenElement(39, "div");
				builder.AddAttribute(40, "class", "col-12");
				builder.AddContent(41, day.StartDate.ToString("MMMMM"));
				builder.AddContent(42, " ");
				builder.AddContent(43, day.StartDate.Day);
				builder.AddContent(44, " | ");
				builder.OpenElement(45, "span");
				builder.AddAttribute(46, "class", "fw-bold");
				builder.AddContent(47, day.StartDate.DayOfWeek);
				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(48, "div");
				builder.AddAttribute(49, "class", "row px-lg-5 bg-gray mb-3");
				builder.OpenElement(50, "div");
				builder.AddAttribute(51, "class", "col-12");

				// Each header day re-queries the full list, so every event of the selected hub on
				// that date appears here, in start-time order.
				var dayEvents = _roadshowEventItems
					.Where(x => x.StartDate.Date == day.StartDate.Date && x.HubId == _selectedHub)
					.OrderBy(x => x.StartDate)
					.ToList();

				for (var index = 0; index < dayEvents.Count; index++)
				{
					var roadShowEvent = dayEvents[index];

					builder.OpenElement(52, "div");
					// Each row after the first in a day gets a top border as a separator.
					builder.AddAttribute(53, "class", "row py-3 " + (index > 0 ? "roadshowschedule-border-top" : string.Empty));

					builder.OpenElement(54, "div");
					builder.AddAttribute(55, "class", "col-12 col-lg-6");
					builder.OpenElement(56, "p");
					builder.AddAttribute(57, "class", "roadshowschedule-time-range fw-bold my-3 my-lg-2");
					// Times use the 24-hour clock with no colon, so 9:30 to 14:00 renders as "0930
					// - 1400".
					builder.AddContent(58, roadShowEvent.StartDate.ToString("HHmm"));
					builder.AddContent(59, " - ");
					builder.AddContent(60, roadShowEvent.EndDate.ToString("HHmm"));
					builder.CloseElement();
					builder.OpenElement(62, "p");
					builder.AddAttribute(63, "class", "roadshowschedule-location my-3 my-lg-2");
					builder.AddMarkupContent(64, "Location: ");
					builder.AddContent(65, roadShowEvent.Location);
					builder.CloseElement();
					builder.CloseElement();

					builder.OpenElement(67, "div");
					builder.AddAttribute(68, "class", "col-12 col-lg-6 d-flex justify-content-start justify-content-lg-center align-items-start align-items-lg-center");
					builder.OpenElement(70, "button");
					builder.AddAttribute(71, "class", "btn btn-blue-arrow");
					// The lambda captures this iteration's roadShowEvent. IsSignedUp is read at
					// click time to choose between Delete and SignIn.
					builder.AddAttribute(72, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => roadShowEvent.IsSignedUp ? Delete(roadShowEvent.RoadShowEventId) : SignIn(roadShowEvent.RoadShowEventId)));
					builder.AddContent(73, roadShowEvent.IsSignedUp ? "REMOVE FROM CALENDAR" : "ADD TO CALENDAR");
					builder.CloseElement();
					builder.CloseElement();

					builder.CloseElement();
				}

				builder.CloseElement();
				builder.CloseElement();
			}

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			return;
		}

		// Shown after a load that returned no events.
		builder.AddMarkupContent(69, "<div class=\"container\"><div class=\"row justify-content-center\"><div class=\"col-12 col-lg-8 text-center\"><img class=\"mw-100\" src=\"assets/shared/images/JALVILIA_Roadshow_No_Event.png\" alt=\"We'll be coming around again soon.\"><p class=\"fs-18 text-purple mb-3\">Please check back for the latest Roadshow schedule!</p></div></div></div>");
	}

	protected override async Task OnInitializedAsync()
	{
		var myInfo = (await _myInfoItemTask);
		var channelName = myInfo?.ChannelName ?? "Unknown";

		var isInFlight = channelName == "InFlight";

		if (!isInFlight)
		{
			// The schedule is never fetched for other channels.
			Navigation.NavigateTo("/");
			return;
		}

		await LoadSchedule();
	}

	private async Task LoadSchedule()
	{
		ClearErrorMessage();

		_isLoading = true;
		// The two requests run one after the other, and both must succeed before any data is used.
		var scheduleResponse = await RoadShowClient.GetSchedule();
		var hubListResponse = await RoadShowClient.GetRedirect();
		_isLoading = false;

		if (scheduleResponse != null && !scheduleResponse.IsError && hubListResponse != null && !hubListResponse.IsError)
		{
			_roadshowEventItems = scheduleResponse.Data.OrderBy(x => x.StartDate);
			_roadShowDropdown = hubListResponse.Data.OrderBy(x => x.Text);

			// Set initial selected hub to first hub in dropdown list
			var firstHub = _roadShowDropdown.FirstOrDefault();

			// Set Hub Route & related fields from result
			if (firstHub != null)
			{
				// A hub is selected only when events exist. Otherwise _selectedHub stays null and
				// the empty-state image renders.
				if (_roadshowEventItems.Any())
				{
					_selectedHub = firstHub.Value;
					_hubName = firstHub.Text;
					// This removes every '0' from the value, so "0120" becomes "12".
					_hubId = _selectedHub.Replace("0", string.Empty);

					// a HUB may have multiple events for the same day, this is filtering that result
					_selectedHubDays = _roadshowEventItems
						.Where(x => x.HubId == _selectedHub)
						.OrderBy(x => x.StartDate)
						.DistinctBy(x => x.StartDate.Date);
				}
			}
		}
		else
		{
			_loadingErrorMessage = "Failed to load Roadshow Schedule.";
		}
	}

	/// <summary>
	/// When the post succeeds, the cached event is marked signed up so its button switches to
	/// "REMOVE FROM CALENDAR". If no cached event has that id, the action is reported as a failure
	/// even though the post succeeded.
	/// </summary>
	private async Task SignIn(Guid eventId)
	{
		ClearErrorMessage();

		var result = await RoadShowClient.PostSignIn(eventId);
		var date = _roadshowEventItems.FirstOrDefault(x => x.RoadShowEventId == eventId);
		if (result != null && !result.IsError && date != null)
		{
			date.IsSignedUp = true;
		}
		else
		{
			_errorMessage = "Failed to add event to calendar.";
		}

		StateHasChanged();
	}

	/// <summary>
	/// Re-renders right away, so an old message disappears while the request is still pending.
	/// </summary>
	private void ClearErrorMessage()
	{
		_errorMessage = null;
		StateHasChanged();
	}

	/// <summary>
	/// Mirrors SignIn: on success it clears IsSignedUp, so the button returns to "ADD TO CALENDAR".
	/// </summary>
	private async Task Delete(Guid eventId)
	{
		ClearErrorMessage();

		var result = await RoadShowClient.Delete(eventId);
		var date = _roadshowEventItems.FirstOrDefault(x => x.RoadShowEventId == eventId);
		if (result != null && !result.IsError && date != null)
		{
			date.IsSignedUp = false;
		}
		else
		{
			_errorMessage = "Failed to remove event from calendar.";
		}

		StateHasChanged();
	}

	/// <summary>
	/// e.Value holds the chosen option's value. First throws if no dropdown item matches, but the
	/// options are built from that same list.
	/// </summary>
	private void HandleChangeHub(ChangeEventArgs e)
	{
		_selectedHub = e.Value.ToString();
		_hubName = _roadShowDropdown.First(x => x.Value == e.Value.ToString()).Text;
		// TrimEnd removes only trailing zeros, so "0120" becomes "012".
		_hubId = _selectedHub.TrimEnd('0');
		_selectedHubDays = _roadshowEventItems
			.Where(x => x.HubId == _selectedHub)
			.OrderBy(x => x.StartDate)
			.DistinctBy(x => x.StartDate.Date);
		StateHasChanged();
	}
}
