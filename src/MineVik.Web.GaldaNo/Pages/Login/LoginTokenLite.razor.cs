/*
 * Reads sign-in data from the current URL's query string, signs the user in through the auth write
 * service, then redirects. The page renders only a loading indicator, and all work happens during
 * initialization. Token, employee number and expiration are required, while role, debug flag and
 * return URL are optional and have fallbacks. When a required value is missing, the user goes to
 * an error page instead.
 */
using MineVik.Api.Models;
using MineVik.Components.Show;
using MineVik.Services.Metric;
using MineVik.Web.GaldaNo.Services.Auth;
using MineVik.Web.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using static MineVik.Web.Shared.Helpers.ConstantsLite;

namespace MineVik.Web.GaldaNo.Pages.Login;

[Layout(typeof(Shared.Layouts.ExternalLayout))]
[Route("/login-token-lite")]
public class LoginTokenLite : ComponentBase
{
    [Inject]
    private IMetricService Metric { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }


    [Inject]
    IAuthWriteService AuthWriteService { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only a spinner is drawn, since the component navigates away as soon as initialization
        // finishes.
        builder.OpenComponent<ShowLoading>(0);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        Uri uri = Navigation.ToAbsoluteUri(Navigation.Uri);
        // The && chain stops at the first missing key, so later values stay default unless t, e
        // and exp are all present.
        StringValues tokenValue, employeeValue = default, expValue = default;

        // Required: A valid token
        bool hasRequiredParams = QueryHelpers.ParseQuery(uri.Query).TryGetValue("t", out tokenValue) && QueryHelpers.ParseQuery(uri.Query).TryGetValue("e", out employeeValue) &&
            QueryHelpers.ParseQuery(uri.Query).TryGetValue("exp", out expValue);
        string returnUri = string.Empty;

        bool hasReturnUrl = QueryHelpers.ParseQuery(uri.Query).TryGetValue("returnUrl", out var returnUrlValue);

        if (hasReturnUrl) 
            returnUri = returnUrlValue;
        string role = "tokenlite";
        if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("r", out var roleValue))
        {
            // An unknown or absent r keeps the default role.
            if (ConstantsLite.Roles.ValidRoles.Contains((string)roleValue))
            {
                role = roleValue;
            }
        }

        bool debugMode = false;
        if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("dm", out var debugModeValue))
        {
            // A dm value that isn't "true" or "false" (case-insensitive) leaves debug mode off.
            if (bool.TryParse(debugModeValue, out bool value))
            {
                debugMode = value;
            }
        }

        if (hasRequiredParams)
        {
            // ParseExact with "s" needs the yyyy-MM-ddTHH:mm:ss form and throws FormatException on
            // any other text.
            var model = new JwtItem()
            {
                EmployeeNumber = employeeValue,
                Token = tokenValue,
                UtcExpiration = DateTime.ParseExact(expValue, "s", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal)
            };
            await AuthWriteService.TokenLiteLogin(model, role, debugMode);

            // The return URL is followed only when its absolute form starts with the app's base
            // URI, ignoring case. Otherwise the user goes to the root.
            if (hasReturnUrl && Navigation.ToAbsoluteUri(returnUri).AbsoluteUri.StartsWith(Navigation.BaseUri, StringComparison.OrdinalIgnoreCase))
            {
                Navigation.NavigateTo(returnUri, forceLoad: false, replace: true);
            }
            else
            {
                Navigation.NavigateTo("/", forceLoad: false, replace: true);
            }
        }
        else
        {
            // Here replace is false, so the error page adds a history entry, unlike the successful
            // redirects above.
            Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load page [LTL100]."), forceLoad: false, replace: false);
        }
    }
}
