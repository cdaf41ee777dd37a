/*
 * Acts only as a redirect. It looks up the support folder named for digital gift cards and sends
 * the browser to that folder's category page. If the lookup fails or no folder matches, it goes to
 * the error page with a message.
 */
using System.Linq;
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Api.Models.SupportSolution;
using MineVik.Components.PageTitle;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/digital-giftcard-articles")]
    public class DigitalGiftCardArticles : BaseGaldaNoAuthPage
    {
        [Inject]
        private ISupportSolutionClient SupportSolutionClient { get; set; } = null!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            var response = await SupportSolutionClient.GetFolders();

            if (response is not null && !response.IsError)
            {
                // With Any followed by Single, zero matches fall through to the error redirect,
                // while two folders with that name make Single throw rather than pick one.
                if (response.Data.Any(x => x.Name == "Digital Gift Card"))
                {
                    var folder = response.Data.Single(x => x.Name == "Digital Gift Card");
                    // The path is relative, so it resolves against the app's base URI.
                    NavigationManager.NavigateTo($"support/categories/{folder.Id}");
                    return;
                }
            }

            // Produces error?m=… with the text URL-encoded, and the Error page reads it back from
            // m.
            NavigationManager.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load digital gift card articles."));
        }
    }
}
