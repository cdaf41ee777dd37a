/*
 * Records a "ViewPage" metric for the requested path when initialized, then renders a fixed
 * not-found page as one static markup block. The metric call and the render are independent,
 * because the markup uses no data from it.
 */
using MineVik.Api.Models;
using MineVik.Services.Auth;
using MineVik.Services.Metric;
using MineVik.Services.Storage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;

namespace MineVik.Web.GaldaNo.Shared.Show;

/// <summary>
/// The Show404 class
/// </summary>
public class Show404:ComponentBase
{
    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IUserSessionStorage UserSessionStorage { get; set; }

    [Inject]
    private IUserLocalStorage UserLocalStorage { get; set; }

    [Inject]
    private IAuthReadService AuthReadService { get; set; }

    [Inject]
    private IMetricService MetricService { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    /// <summary>
    /// Blazor may render the markup before this awaited metric call completes, since the first
    /// render happens once initialization yields.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Source comes from the "MetricSource" configuration value. Screen is the URI relative to
        // the base, including any query, e.g. base plus "foo/bar?x=1" gives "foo/bar?x=1".
        await MetricService.CreateMetric(new MetricServiceRequest
        {
            Source = Configuration.GetValue<string>("MetricSource"),
            Screen = Navigation.ToBaseRelativePath(Navigation.Uri),
            Subscreen = null,
            Action = "ViewPage",
            Notes = "Show404.razor",
            Target = null,
            ActionMetric = null,
            ApplicationVersion = "1.0.0"
        });
    }

    /// <summary>
    /// Renders the not found page.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The whole page is one raw-markup frame, so only sequence 0 is needed. Its images come
        // from the fixed inflight asset folder rather than a per-channel one, and the link goes to
        // the site root.
        builder.AddMarkupContent(0,
            "<section class=\"unavailabe-page\"><div class=\"container\"><div class=\"row flex-column justify-content-center align-items-center\">" +
            "<div class=\"text-center mt-5\"><img class=\"logo\" alt=\"JALVILIA Cash Logo\" src=\"assets/inflight/images/JALVILIA Cash Logo3.png\"></div>\r\n" +
            "            <h2 class=\"speaking text-center\">\r\n" +
            "                Ladies and Gentlemen, <br>This is Your Website Speaking...\r\n" +
            "            </h2>\r\n" +
            "            <h3 class=\"mt-1 error text-center\">\r\n" +
            "                This page has not been cleared for landing. </h3>\r\n" +
            "            <div class=\"text-center\"><img class=\"d-none d-sm-inline\" alt=\"Oops\" src=\"assets/inflight/images/oops-desktop.png\">\r\n" +
            "                <img class=\"d-inline d-sm-none\" alt=\"Oops\" src=\"assets/inflight/images/oops-mobile.png\"></div>\r\n" +
            "            <div class=\"text-center mt-5 position-relative\"><a href=\"/\" class=\"d-inline-flex justify-content-between fly-home font-italic text-bold\"><div class=\"d-flex w-100 justify-content-between\">\r\n" +
            "                        FLY HOME\r\n" +
            "                        <div><img class=\"ms-5 d-inline\" src=\"assets/inflight/images/right-arrow-blue.png\" alt=\"Right Blue Arrow\"></div></div></a>\r\n" +
            "                <p class=\"text-center mt-4\">or try again at a later time</p>\r\n" +
            "                <div class=\"position-absolute cloud1\"><img src=\"assets/inflight/images/cloud1.png\" alt=\"Cloud1\"></div>\r\n" +
            "                <div class=\"position-absolute cloud2\"><img src=\"assets/inflight/images/cloud2.png\" alt=\"Cloud2\"></div>\r\n" +
            "                <div class=\"position-absolute cloud3\"><img src=\"assets/inflight/images/cloud3.png\" alt=\"Cloud3\"></div>\r\n" +
            "                <div class=\"position-absolute cloud4\"><img src=\"assets/inflight/images/cloud4.png\" alt=\"Cloud4\"></div>" +
            "</div></div></div></section>");
    }
}
