/*
 * Renders as an empty-layout page for "local" users that, on initialisation, navigates within the
 * app to the site root without calling any service. The spinner shows until init clears the
 * loading flag. After that, the error panel appears only if an error message has been set.
 */
namespace MineVik.Web.GaldaNo.Pages.Redirects
{
    using System.Threading.Tasks;
    using MineVik.Api.Models;
    using MineVik.Components.Show;
    using MineVik.Services.HttpClients.Abstract;
    using MineVik.Services.Storage;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Configuration;

    [Authorize(Roles = "local")]
    [Layout(typeof(Shared.Layouts.EmptyAuthLayout))]
    [Route("/playappx")]
    public class RedirectPlayAppX : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Begins true so the first render shows only the loading component.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        [CascadingParameter]
        private Task<MyInfoItem> _myInfoItemTask { get; set; }

        private MyInfoItem _myInfoItem { get; set; }
        private string _errorMessage { get; set; }

        [Inject]
        private IUserSessionStorage UserSessionStorage { get; set; }

        /* Injected Services */
        [Inject]
        private IAccountClient AccountClient { get; set; }

        [Inject]
        private NavigationManager Navigation { get; set; }

        /// <summary>
        /// Unlike the sibling redirect pages, this one emits the loading and error components
        /// without a container div.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            if (_isLoading)
            {
                builder.OpenComponent<ShowLoading>(0);
                builder.CloseComponent();
                return;
            }

            if (!string.IsNullOrWhiteSpace(_errorMessage))
            {
                builder.OpenComponent<ShowError>(1);
                builder.AddAttribute(2, "ErrorMessage", _errorMessage);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Client-side navigation: no forceLoad, and the current history entry is kept rather
            // than replaced.
            Navigation.NavigateTo("/", false, false);
            _isLoading = false;
        }
    }
}
