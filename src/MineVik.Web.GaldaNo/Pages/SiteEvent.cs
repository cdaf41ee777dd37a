/*
 * Looks up the target URL for the route key and sends the browser there with a full page load; if
 * the lookup fails, it navigates to the error page with the message in the "m" query parameter. An
 * empty key does nothing.
 */
using System.Threading.Tasks;
using MineVik.Components.Layouts;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages;

[Layout(typeof(EmptyLayout))]
[Route("/aa/{sekey}")]
public class SiteEvent : ComponentBase
{
	[Inject] private ISiteEventClient SiteEventClient { get; set; }
	[Inject] private NavigationManager NavigationManager { get; set; }

	[Parameter]
	public string sekey { get; set; }

	protected override async Task OnInitializedAsync()
	{
		if (!string.IsNullOrEmpty(sekey))
		{
			var response = await SiteEventClient.GetTargetUrlAsync(sekey);

			if (response != null && !response.IsError)
			{
				NavigationManager.NavigateTo(response.Data, true);
			}
			else
			{
				// This builds a relative "error?m=…" URI with the message URL-encoded.
				var uri = QueryHelpers.AddQueryString("error", "m",
					"Failed to fetch redirect destination [SE100].");

				NavigationManager.NavigateTo(uri);
			}
		}
	}
}
