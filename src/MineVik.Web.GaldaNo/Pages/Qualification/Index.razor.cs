/*
 * Shows the qualification page to a signed-in user with the "local" role. On first load it asks
 * the site-user API for the program status, then either sends the user elsewhere or keeps the
 * status content to show. Rendering follows the state the load leaves: a loading indicator until
 * the call returns, then an error box if an error message is set, otherwise the content as raw
 * markup.
 */
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.Shared.Enums;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages.Qualification;

[Authorize(Roles = "local")]
[Route("/qualification")]
[Route("/qualification/start")]
public class Index : BaseGaldaNoAuthPage
{
    [Inject]
    private ISiteUserClient SiteUserClient { get; set; }
    
    [Inject]
    private NavigationManager Navigation { get; set; }

    private bool _isLoading { get; set; } = true;

    private string _errorMessage { get; set; }
    
    private MarkupString _content { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Keeps the base page's sign-in redirect component ahead of this page's own output.
        base.BuildRenderTree(builder);
        builder.OpenComponent<DynamicPageTitle>(0);
        builder.CloseComponent();

        // True from construction until the status call returns, so the first render shows only the
        // loading indicator.
        if (_isLoading)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "container");
            builder.OpenComponent<ShowLoading>(3);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (!string.IsNullOrWhiteSpace(_errorMessage))
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "container");
            builder.OpenComponent<ShowError>(6);
            builder.AddAttribute(7, "ErrorMessage", _errorMessage);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.AddContent(8, _content);
    }

    protected override async Task OnInitializedAsync()
    {
        var programStatusResult = await SiteUserClient.GetProgramStatus();
        _isLoading = false;

        // Matches a null result as well as one flagged as an error.
        if (programStatusResult is not {IsError: false})
        {
            await NavigateToFailedToLoadQualificationStatus();
        }
        else
        {
            if (programStatusResult.Data.DetailedQualificationStatus.Status == QualificationStatus.Failed)
            {
                // user has an fail status, they should not be able to login 
                await NavigateToFailedToLoadQualificationStatus();
                return;
            }
            
            // Checked only after the failed status, so a failed user who is on leave still goes to
            // the error page.
            if (programStatusResult.Data.IsOnLeave)
            {
                Navigation.NavigateTo("/qualification-on-leave");
                return;
            }

            _content = (MarkupString)programStatusResult.Data.DetailedQualificationStatus.Content;    
        }
    }
    
    private async Task NavigateToFailedToLoadQualificationStatus()
    {
        // Builds the relative address error?m=Failed%20to%20load%20qualification%20status., which
        // is resolved against the app's base address.
        Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load qualification status."));
    } 
}
