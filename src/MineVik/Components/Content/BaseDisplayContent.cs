/*
 * Fetches a CMS page by friendly name through the site content client and renders its HTML inside
 * a div carrying a per-instance id, on top of BaseComponent's loading and error display. A
 * JS-invokable method records video plays as metrics tagged with the page name and app version.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Metric;

namespace MineVik.Components.Content;

/// <summary>
/// Loads the CMS content of a slug and renders it.
/// </summary>
public abstract class BaseDisplayContent : BaseComponent
{
    [Inject]
    private ISiteContentClient SiteContentClient { get; set; }

    [Inject]
    private IMetricService MetricService { get; set; }

    [Parameter]
    public string ApplicationVersion { get; set; }

    [Parameter]
    public string ContentHttpFriendlyName { get; set; }

    public Guid Id { get; } = Guid.NewGuid();

    public bool HasInitializedContent { get; set; }

    private string _loadedHttpFriendlyName;

    private string _html;

    protected override async Task OnParametersSetAsync()
    {
        // Refetches only when the name changes, so other parameter updates do not reload. If the
        // name is null on the first call, nothing loads and IsLoading stays true.
        if (ContentHttpFriendlyName == _loadedHttpFriendlyName)
        {
            return;
        }
        _loadedHttpFriendlyName = ContentHttpFriendlyName;
        IsLoading = true;
        HasInitializedContent = false;
        var response = await SiteContentClient.GetContent(ContentHttpFriendlyName, ApplicationVersion);
        // On error the HTML is cleared and a message set, so only the error shows; a success with
        // null Data or Html renders nothing and shows no error.
        _html = response.IsError ? null : response.Data?.Html;
        ErrorMessage = response.IsError ? "Unable to load content." : null;
        IsLoading = false;
    }

    [JSInvokable]
    public Task TrackVideoPlay(string videoId) => MetricService.CreateMetric(new MetricServiceRequest
    {
        Source = "GaldaNo",
        Screen = ContentHttpFriendlyName,
        Action = "PlayVideo",
        Target = videoId,
        ApplicationVersion = ApplicationVersion
    });

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The base draws loading or error; sequence numbers from 10 keep clear of its 0 to 2.
        base.BuildRenderTree(builder);
        if (!IsLoading && _html != null)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "id", Id.ToString());
            builder.AddAttribute(12, "class", "display-content");
            // The HTML is emitted as markup, not encoded text.
            builder.AddContent(13, new MarkupString(_html));
            builder.CloseElement();
        }
    }
}
