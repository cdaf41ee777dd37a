using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Pages.More
{
    /// <summary>
    /// Application order tracking and history.
    /// </summary>
    [Authorize(Roles = "local")]
    [Route("/more/application-order/tracking-history")]
    public partial class ApplicationOrderTrackingAndHistory : BaseGaldaNoAuthPage
    {
        #region Properties

        /// <summary>
        /// Gets or sets the id of the page's root element.
        /// </summary>
        private string _id { get; set; } = $"BaseDisplayContent_{Guid.NewGuid()}";

        /// <summary>
        /// Gets or sets a value indicating whether the page is still loading.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether here has been one time initialization attempted done on
        /// on the UI components after the view has been loaded.
        /// </summary>
        private bool _hasExpandablesInitialized { get; set; }

        /// <summary>
        /// Gets or sets the application order history.
        /// </summary>
        private ApplicationOrderHistoryItem? _applicationOrderHistory { get; set; }

        #endregion Properties

        #region Lifecycle Methods

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Any null or error response sends the user to the error page with code AOTH100;
            // _isLoading is still cleared afterwards so the page never stays stuck on its loading
            // state.
            var response = await ApplicationOrderClient!.GetHistory();

            if (response is not null && !response.IsError)
            {
                _applicationOrderHistory = response.Data;
            }
            else
            {
                Navigation!.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load order tracking information [AOTH100]."));
            }

            _isLoading = false;
        }

        /// <inheritdoc />
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // If the initial render is done then there is some UI components that need to do a one time
            // initialization of some JS controlling UI expansion and tabbing.
            if (!firstRender && !_hasExpandablesInitialized)
            {
                // Skipped on the first render, which can run while OnInitializedAsync is still
                // awaiting the history call. It runs on a later render so the script finds the
                // markup inside the element with _id.
                await JsRuntime!.InvokeVoidAsync("initializeFlipperAccordions", _id);
                // Set only after the call returns, so if the JS call throws the flag stays false
                // and a later render tries again.
                _hasExpandablesInitialized = true;
            }
        }

        #endregion Lifecycle Methods
    }
}
