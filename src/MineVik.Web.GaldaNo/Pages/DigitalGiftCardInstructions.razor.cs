/*
 * Picks a downloadable instructions document by the user's channel, taken from the cascaded
 * profile task, and leaves the app for it. Any channel other than the two known ones goes to the
 * error page with a message.
 */
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/digital-giftcard-instructions")]
    public class DigitalGiftCardInstructions : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// An ancestor supplies this as a task, so the page awaits it instead of reading a ready
        /// value.
        /// </summary>
        [CascadingParameter]
        private Task<MyInfoItem> _myInfoItemTask { get; set; } = default!;

        private MyInfoItem _myInfoItem { get; set; } = default!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            _myInfoItem = await _myInfoItemTask;

            // The comparison is exact and case-sensitive, so "ticket" would fall to the error
            // branch.
            if (_myInfoItem.ChannelName == "Ticket")
            {
                // Passing true forces a full browser navigation, which an external document needs
                // because the client-side router cannot serve it.
                NavigationManager.NavigateTo(
                    "https://rewards-portal.example/userfiles/documents/ticket/airport-digital-giftcard-mobile-instructions.pdf", true);
            }
            else if (_myInfoItem.ChannelName == "InFlight")
            {
                NavigationManager.NavigateTo(
                    "https://rewards-portal.example/userfiles/documents/inflight/inflight-digital-giftcard-mobile-instructions.pdf", true);
            }
            else
            {
                NavigationManager.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load digital gift card instructions."));
            }
        }
    }
}
