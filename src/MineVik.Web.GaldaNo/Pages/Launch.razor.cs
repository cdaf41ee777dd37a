/*
 * Records a usage metric for a mobile download click, then sends the browser to an external
 * download link, with one handler per platform. Each handler awaits the metric write before
 * navigating and uses the current base-relative path as the screen and the clicked element's name
 * as the target.
 */
using MineVik.Api.Models;
using MineVik.Services.Metric;
using MineVik.Services.Storage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Pages;

[Authorize(Roles = "local")]
[Route("/launch")]
public partial class Launch : BaseGaldaNoAuthPage
{
    [Inject] private IUserSessionStorage UserSessionStorage { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IMetricService MetricService { get; set; }

    private async Task HandleDownloadIosClick(string elementName)
    {
        // The metric call is awaited before navigating, so if it throws, the redirect below never
        // runs.
        await MetricService.CreateMetric(new MetricServiceRequest
        {
            Source = "up-caldadex",
            Screen = Navigation.ToBaseRelativePath(Navigation.Uri),
            Subscreen = null,
            Action = "DownloadIos",
            Notes = null,
            Target = elementName,
            ActionMetric = null,
            ApplicationVersion = "1.0.0"
        });
        Navigation.NavigateTo("https://apple.co/3nKvb42", false);
    }

    /// <summary>
    /// Same flow as the iOS handler, differing only in the action name and the destination.
    /// </summary>
    private async Task HandleDownloadAndroidClick(string elementName)
    {
        await MetricService.CreateMetric(new MetricServiceRequest
        {
            Source = "up-caldadex",
            Screen = Navigation.ToBaseRelativePath(Navigation.Uri),
            Subscreen = null,
            Action = "DownloadAndroid",
            Notes = null,
            Target = elementName,
            ActionMetric = null,
            ApplicationVersion = "1.0.0"
        });
        Navigation.NavigateTo("https://bit.ly/3rGMUuf", false);
    }
}
