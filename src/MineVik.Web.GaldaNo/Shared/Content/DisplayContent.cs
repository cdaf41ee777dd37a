/*
 * Displays content from the base BaseDisplayContent and then wires it to browser-side scripts. On
 * the first re-render after the initial one, it calls a series of JavaScript functions keyed by
 * the content Id. One of these calls passes a .NET object reference to the video loader. A base
 * flag keeps the sequence from running twice, and Dispose releases the object reference.
 */
using MineVik.Api.Models;
using MineVik.Components.Content;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Shared.Content;

public class DisplayContent : BaseDisplayContent, IDisposable
{
    [Inject]
    private NavigationManager Navigation { get; set; }
    
    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    private DotNetObjectReference<DisplayContent> _objReference;
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This skips the first render and runs on a later one while the base flag
        // HasInitializedContent is still false. The flag is set only after every call completes,
        // so if a call throws, the whole sequence is tried again on the next render.
        if (!firstRender && !HasInitializedContent)
        {
            await JsRuntime.InvokeVoidAsync("initializeExpandables", Id.ToString());

            // Passes the current page address relative to the app base, so the scripts receive the
            // page the content was opened from.
            await JsRuntime.InvokeVoidAsync("setSource", Id.ToString(), Navigation.ToBaseRelativePath(Navigation.Uri));
            
            await JsRuntime.InvokeVoidAsync("setBackToSource", Id.ToString());

            // Created at most once per instance and reused. Dispose frees it so the JavaScript
            // side stops holding this component.
            _objReference ??= DotNetObjectReference.Create(this);
            await JsRuntime.InvokeVoidAsync("loadVideos", _objReference, base.Id);

            await JsRuntime.InvokeVoidAsync("initializeSYWBanner", "carousel");

            await JsRuntime.InvokeVoidAsync("initializeHistoricalTable", Id.ToString());
            
            HasInitializedContent = true;
        }
    }

    public void Dispose() => _objReference?.Dispose();
}
