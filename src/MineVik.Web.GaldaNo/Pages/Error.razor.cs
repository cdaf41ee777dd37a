/*
 * Shows an error page with an optional message taken from the m query parameter, and no role is
 * needed to reach it. OnInitializedAsync asks the auth service whether the user is signed in and
 * reads the query. The render then picks one of two nearly identical link texts based on that
 * flag.
 */
using System.Threading.Tasks;
using MineVik.Components.Layouts;
using MineVik.Components.Page;
using MineVik.Components.PageTitle;
using MineVik.Services.Auth;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages
{
    [Route("/error")]
    [Layout(typeof(EmptyLayout))]
    public class Error : BasePage
    {
        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        [Inject]
        private IAuthReadService AuthReadService { get; set; } = default!;

        private string? _errorMessage { get; set; }

        /// <summary>
        /// Stays false until the auth check returns, so any render before then uses the signed-out
        /// wording.
        /// </summary>
        private bool _isAuth { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");
            builder.OpenElement(2, "section");
            builder.AddAttribute(3, "class", "container error-page");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row flex-column align-items-center justify-content-center");
            builder.AddMarkupContent(6, "<div class=\"text-center mt-3\"><img alt=\"Error\" src=\"assets/inflight/images/error.png\"></div>\r\n        ");
            builder.AddMarkupContent(7, "<h1 class=\"text-center mt-4\">Uh oh!</h1>\r\n        ");
            builder.OpenElement(8, "p");
            builder.AddAttribute(9, "class", "text-center mt-4");
            // AddContent encodes the message as text, so markup passed in the query shows
            // literally, and a null message renders nothing.
            builder.AddContent(10, _errorMessage);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n        ");
            builder.OpenElement(12, "p");
            builder.AddAttribute(13, "class", "text-center my-4");
            // The signed-in text ends with "again." after the sign-in link, while the other ends
            // with a bare period; both link to Home and to logout.
            if (_isAuth)
            {
                builder.AddMarkupContent(14, "\r\n                    We're sorry, but an error has occurred. Please return to the ");
                builder.AddMarkupContent(15, "<a href=\"/\">Home</a> page or\r\n                    ");
                builder.AddMarkupContent(16, "<a href=\"logout\"> sign in</a>\r\n                    again.\r\n                ");
            }
            else
            {
                builder.AddMarkupContent(17, "\r\n                    We're sorry, but an error has occurred. Please return to the ");
                builder.AddMarkupContent(18, "<a href=\"/\">Home</a> page or\r\n                    ");
                builder.AddMarkupContent(19, "<a href=\"logout\"> sign in</a>.\r\n                ");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            _isAuth = await AuthReadService.GetIsAuthenticated();

            // ParseQuery accepts the leading "?" from Uri.Query and URL-decodes values, so
            // error?m=Failed%20to%20load gives "Failed to load". Without m, the message stays
            // null.
            if (QueryHelpers.ParseQuery(Navigation.ToAbsoluteUri(Navigation.Uri).Query).TryGetValue("m", out var errorMessage))
            {
                _errorMessage = errorMessage;
            }
        }
    }
}
