/*
 * Shows site content in a modal whose buttons are wired up in JavaScript, which calls back into
 * this component to close it. After a later render, the component hands a reference to itself and
 * a per-instance element id to initializeModalEvents. The JavaScript side then invokes the cancel
 * or confirm handler, each returning a payload that names the element clicked, plus a redirect URL
 * on confirm. Disposal unregisters those events by the same id and releases the reference.
 */
using MineVik.Api.Models.CMS;
using MineVik.Services.HttpClients.Abstract;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Shared.Modals
{
    public partial class InterstitialModal : ComponentBase, IAsyncDisposable
    {
        [CascadingParameter]
        public BlazoredModalInstance BlazoredModal { get; set; }

        [Parameter]
        public SiteContentItem SiteContentItem { get; set; }

        [Inject]
        private IMetricClient MetricClient { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IApplicationOrderClient ApplicationOrderClient { get; set; }

        /// <summary>
        /// Unique per instance, such as InterstitialModal_ followed by a new GUID, so several open
        /// modals keep their JavaScript events apart.
        /// </summary>
        private string _id { get; set; } = $"{nameof(InterstitialModal)}_{Guid.NewGuid()}";

        private bool _isLoading { get; set; } = true;

        private bool _isContentInitialized = false;

        private DotNetObjectReference<InterstitialModal> _selfReference;

        public class InterstitialModalPayloadItem
        {
            public string ElementName { get; set; } = string.Empty;
            public string RedirectUrl { get; set; } = null;
        }

        protected override async Task OnInitializedAsync()
        {
            _isLoading = false;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Skips the first render and registers only once, so the events are wired on the first
            // render after it and later renders add no duplicate handlers.
            if (!firstRender && !_isContentInitialized)
            {
                _selfReference = DotNetObjectReference.Create(this);

                await JSRuntime.InvokeVoidAsync("initializeModalEvents", _selfReference, _id);
                _isContentInitialized = true;
            }
        }

        [JSInvokable]
        public async Task HandleCancelAsync(string elementName)
        {
            await BlazoredModal.CancelAsync<InterstitialModalPayloadItem>(new InterstitialModalPayloadItem() { ElementName = elementName, });
        }

        [JSInvokable]
        public async Task HandleConfirmAsync(string elementName, string redirectUrl)
        {
            await BlazoredModal.CloseAsync(ModalResult.Ok(new InterstitialModalPayloadItem() { ElementName = elementName, RedirectUrl = redirectUrl }));
        }

        public async ValueTask DisposeAsync()
        {
            await JSRuntime.InvokeVoidAsync("disposeModalEvents", _id);
            // Null-conditional because the reference exists only once registration has run.
            _selfReference?.Dispose();
        }
    }
}
