/*
 * Shows the refer-a-friend FAQ to "local" users as a dynamic page title followed by a content
 * block. The block is loaded by the DisplayContent component under a fixed content key, and the
 * page does no work of its own on initialisation.
 */
namespace MineVik.Web.GaldaNo.Pages.ReferAFriend
{
    using System.Threading.Tasks;
    using MineVik.Api.Models;
    using MineVik.Components.PageTitle;
    using MineVik.Services.HttpClients.Abstract;
    using MineVik.Web.GaldaNo.Shared.Content;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.Extensions.Configuration;

    [Authorize(Roles = "local")]
    [Route("/refer-a-friend/faq")]
    public class FAQ : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// The content key "faq-refer-a-friend" and the fixed ApplicationVersion "1.0.0" are the
        /// only inputs DisplayContent receives from this page.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n\r\n");
            builder.OpenComponent<DisplayContent>(2);
            builder.AddAttribute(3, "ApplicationVersion", "1.0.0");
            builder.AddAttribute(4, "ContentHttpFriendlyName", "faq-refer-a-friend");
            builder.CloseComponent();
        }

        /// <summary>
        /// Empty: all loading happens inside DisplayContent.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {

        }

		/* Injected Services */
        [Inject]
        private NavigationManager Navigation { get; set; }
    }
}
