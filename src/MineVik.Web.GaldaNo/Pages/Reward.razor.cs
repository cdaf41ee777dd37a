/*
 * Shows a reward video page for the campaign named in the route. OnInitializedAsync fetches the
 * user's prize claim for that campaign, checks today against the claim's start and end dates, and
 * sets ErrorMessage or HasPrize. Within the valid window, it passes the claim key to the
 * JavaScript function idmCreate. BuildRenderTree shows loading, an error, or redemption
 * instructions, and always emits the idm_player container div.
 */
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MineVik.Data.Models;
using MineVik.Components.Show;
using MineVik.Web.GaldaNo.Shared.Show;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local")]
    [Route("/reward/{campaignKeyName}")]
    public class Reward : BaseGaldaNoAuthPage
    {
        private class PlayerOptions
        {
            public bool interactive { get; set; }
            public string size { get; set; }
            public bool autoplay { get; set; }
            public bool share_button { get; set; }
            public string src { get; set; }
        }

        /// <summary>
        /// Starts true so the first render shows the loading component while the claim is fetched.
        /// </summary>
        protected bool IsLoading { get; set; } = true;

        [Parameter]
        public string campaignKeyName { get; set; }

        [Inject]
        private IPrizeClaimUserClient PrizeClaimUserClient { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        protected string ErrorMessage { get; set; }

        protected bool HasPrize { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            if (IsLoading)
            {
                builder.OpenComponent<ShowLoading>(0);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrWhiteSpace(ErrorMessage))
            {
                builder.OpenComponent<ShowErrorBranded>(1);
                builder.AddAttribute(2, "ErrorMessage", ErrorMessage);
                builder.CloseComponent();
            }
            else if (HasPrize)
            {
                builder.AddMarkupContent(3, "<section class=\"text-16 pb-0 pt-3\"><h3 class=\"text-center\">To redeem your bonus, click the button in the video towards the end.<br> This bonus may only be redeemed one time.</h3></section>");
            }

            // Emitted in every state, including loading and error.
            builder.AddMarkupContent(4, "<section class=\"pb-4 pt-0\"><div id=\"idm_player\" class=\"idm-player\"></div></section>");
        }

        protected override async Task OnInitializedAsync()
        {
            // With an empty campaign key nothing is fetched and no error is set, so the page
            // renders only the empty container.
            if (!string.IsNullOrEmpty(campaignKeyName))
            {
                var prizeClaimItem = await PrizeClaimUserClient.GetUserPrizeClaimKey(campaignKeyName);

                // A null result or an empty claim key shows an error without calling the
                // JavaScript function.
                if (prizeClaimItem == null || string.IsNullOrEmpty(prizeClaimItem.PrizeClaimKey))
                {
                    ErrorMessage = "Oops! There was an error with this request. ClaimKey is missing.";
                }
                else
                {
                    // Only the date parts are compared. For an EndDate on the tenth of a month,
                    // the video is available all day on the tenth and expired from the eleventh.
                    if (DateTime.Today > prizeClaimItem.EndDate.Date)
                    {
                        ErrorMessage = "Your video is no longer available.";
                    }
                    else if (DateTime.Today < prizeClaimItem.StartDate.Date)
                    {
                        // The start date is formatted with the current culture's short date
                        // pattern.
                        ErrorMessage = $"Please check back on {prizeClaimItem.StartDate.Date.ToShortDateString()}.";
                    }
                    else
                    {
                        // A zero PrizeValue still plays the video but hides the redemption
                        // instructions.
                        HasPrize = prizeClaimItem.PrizeValue > 0m;
                        IsLoading = false;

                        await JsRuntime.InvokeVoidAsync("idmCreate", prizeClaimItem.PrizeClaimKey);
                    }
                } 
            }

            // Clears loading on every path, including the error branches and the empty-key case.
            IsLoading = false;
        }
    }
}
