/*
 * Sends the signed-in user straight to a mobile app download address fetched from the mobile app
 * client. On init it awaits that client; on success it does a full-page, history-replacing
 * navigation to the returned URL. On a null or error response it stores a message, and rendering
 * swaps the loading spinner for an error panel.
 */
namespace MineVik.Web.GaldaNo.Pages.Redirects
{
    using System.Threading.Tasks;
    using MineVik.Api.Models;
    using MineVik.Components.Show;
    using MineVik.Services.HttpClients.Abstract;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;

    [Authorize(Roles = "local")]
    [Route("/mobile-app-download")]
    public class RedirectMobileAppDownload : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Starts true so the first render shows the spinner while the download URL request is
        /// still pending.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        private string _errorMessage { get; set; } = string.Empty;

        /* Injected Services */
        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IMobileAppClient MobileAppClient { get; set; }

        /// <summary>
        /// Loading takes precedence over an error, and when neither is set only the base page
        /// output is rendered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            if (_isLoading)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "container");
                builder.OpenComponent<ShowLoading>(2);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "container");
                builder.OpenComponent<ShowError>(5);
                builder.AddAttribute(6, "ErrorMessage", _errorMessage);
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            var response = await MobileAppClient.GetMobileAppDownloadUrl();

            if (response != null)
            {
                if (!response.IsError)
                {
                    // forceLoad leaves the Blazor app for the external URL, and replace keeps this
                    // redirect page out of the browser history so Back skips it.
                    Navigation.NavigateTo(response.Data, forceLoad: true, replace: true);
                    // Stays true so the spinner remains visible while the browser leaves the page.
                    _isLoading = true;
                    return;
                }
                else
                {
                    // An error response shows the server's own message text.
                    _errorMessage = response.Message;
                }
            }
            else
            {
                _errorMessage = "Failed to fetch mobile app download url.";
            }
            // Reached only on failure, so the next render shows the error panel instead of the
            // spinner.
            _isLoading = false;
        }
    }
}
