/*
 * Forwards "local" or "tokenlite" users to an event portal URL built by the web portal client. On
 * init it reads two query-string values from the current address and passes them to the client. A
 * successful response triggers a full-page navigation that replaces this page in history, while
 * the spinner keeps showing. A null response or an error response instead sets a message, clears
 * the loading flag and renders the error panel.
 */
namespace MineVik.Web.GaldaNo.Pages.Redirects
{
    using System;
    using System.Threading.Tasks;
    using MineVik.Api.Models;
    using MineVik.Components.Show;
    using MineVik.Services.HttpClients.Abstract;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.WebUtilities;
    using Microsoft.Extensions.Configuration;

    [Authorize(Roles = "local,tokenlite")]
    [Route("/vrs")]
    public class RedirectVirtualRoadshow : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// True on first render, so the spinner shows while the portal URL is requested.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        private string _errorMessage { get; set; }

        /* Injected Services */
        [Inject]
        private NavigationManager Navigation { get; set; }

        [Inject]
        private IWebPortalClient WebPortalClient { get; set; }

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
            // ToAbsoluteUri makes the Query property available, for example
            // "?femEmailAddress=a%40b.com&vrReturnUrl=x" yields two decoded entries.
            var uri = Navigation.ToAbsoluteUri(Navigation.Uri);
            var queryString = QueryHelpers.ParseQuery(uri.Query);
            // A missing key leaves the out value as an empty StringValues, which is passed to the
            // client as is rather than stopping the redirect.
            queryString.TryGetValue("femEmailAddress", out var emailAddress);
            queryString.TryGetValue("vrReturnUrl", out var returnUrl);

            // The client, not this page, turns the email and return URL into the final portal
            // address.
            var response = await WebPortalClient.GetVirtualRoadshowUrlWeb(emailAddress, returnUrl);

            if (response != null)
            {
                if (!response.IsError)
                {
                    // forceLoad leaves the Blazor app, and replace removes this /vrs entry so Back
                    // does not rerun the redirect.
                    Navigation.NavigateTo(response.Data, forceLoad: true, replace: true);
                    // Kept true so the spinner stays up until the browser unloads the page.
                    _isLoading = true;
                    return;
                }
                else
                {
                    _errorMessage = response.Message;
                }
            }
            else
            {
                // Fallback text used when the client returns no response at all.
                _errorMessage = "Failed to navigate to event portal.";
            }
            _isLoading = false;
        }
    }
}
