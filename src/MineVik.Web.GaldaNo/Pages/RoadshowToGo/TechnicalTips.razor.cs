/*
 * Renders the technical tips page for "local" or "tokenlite" users as a dynamic title followed by
 * two channel wrapper components. Each wrapper gets its own DisplayContent child with a different
 * content key, one for the roadshow content and one for the ticketing content. No data is loaded
 * on initialisation.
 */
using System.Threading.Tasks;
using MineVik.Web.GaldaNo.Shared.Content;
using MineVik.Api.Models;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using MineVik.Components.Channel;
using MineVik.Components.PageTitle;

namespace MineVik.Web.GaldaNo.Pages.RoadshowToGo
{
    /// <summary>
    /// The roles are comma-separated, so a user in either role passes authorisation.
    /// </summary>
    [Authorize(Roles = "local,tokenlite")]
    [Route("/roadshowtogo/technical-tips")]
    public class TechnicalTips : BaseGaldaNoAuthPage
    {
        [CascadingParameter]
        private Task<MyInfoItem> _myInfoItemTask { get; set; }

        /// <summary>
        /// Both wrappers are added on every render; whether each child appears is decided inside
        /// InflightComponent and TicketComponent.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");

            builder.OpenComponent<InflightComponent>(2);
            // ChildContent is passed as a RenderFragment, so DisplayContent is created within the
            // wrapper's own render tree, and its sequence numbers belong to that inner fragment.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DisplayContent>(4);
                content.AddAttribute(5, "ContentHttpFriendlyName", "roadshowtogo-technicaltips");
                content.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(6, "\r\n    ");

            // Same pattern as above, with the key "ticketingtalk-technicaltips" instead of the
            // roadshow one.
            builder.OpenComponent<TicketComponent>(7);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DisplayContent>(9);
                content.AddAttribute(10, "ContentHttpFriendlyName", "ticketingtalk-technicaltips");
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Empty: content fetching happens inside DisplayContent.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

        }

        /* Injected Services */
        [Inject]
        private NavigationManager Navigation { get; set; }
		

    }
}
