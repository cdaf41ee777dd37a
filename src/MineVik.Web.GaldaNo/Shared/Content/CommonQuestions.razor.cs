/*
 * Loads the frequently asked questions from the question client when the component starts, then
 * asks JavaScript once to set up expandable sections under a per-instance id and to tear them down
 * again on disposal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Api.Models.CMS;
using MineVik.Components;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Redirect;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Shared.Content;

public partial class CommonQuestions : BaseComponent, IAsyncDisposable
{
    /// <summary>
    /// A new Guid per instance keeps the JavaScript init and dispose calls aimed at this
    /// component's elements even when several copies share a page.
    /// </summary>
    private string _id { get; } = $"{nameof(CommonQuestions)}_{Guid.NewGuid()}";

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private ICommonQuestionClient Client { get; set; }

    private IEnumerable<CommonQuestionItem>? _commonQuestions { get; set; }
    private bool _hasExpandablesInitialized { get; set; }

    protected override async Task OnInitializedAsync()
    {
        var result = await Client.GetMaterialsAndToolsFAQs();
        IsLoading = false;

        // A null response is treated the same as an error response.
        if (result != null && !result.IsError)
        {
            _commonQuestions = result.Data;
        }
        else
        {
            ErrorMessage = "Unable to load FAQs.";
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Skips the first render, which Blazor can run while OnInitializedAsync is still awaiting
        // the client, and the flag limits setup to a single call.
        if (!firstRender && !_hasExpandablesInitialized)
        {
            await JsRuntime.InvokeVoidAsync("initializeExpandables", _id);
            _hasExpandablesInitialized = true;
        }
    }

    public async ValueTask DisposeAsync()
    {
        await JsRuntime.InvokeVoidAsync("disposeExpandables", _id);
    }
}
