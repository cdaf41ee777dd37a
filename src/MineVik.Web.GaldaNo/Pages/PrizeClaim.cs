/*
 * Loads a prize entry by the claim key taken from the route and decides, once at initialization,
 * what the page shows. OnInitializedAsync sets either the inherited ErrorMessage or the private
 * _content and _redirectUrl fields, then clears IsLoading. BuildRenderTree reads those fields to
 * draw a paragraph of markup and, when a link target was set, a "My Earnings" button. The checks
 * run in a fixed order: missing key, no response, API error, already redeemed, not started,
 * expired, and then the success cases.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.Show;
using MineVik.Data.Models;
using MineVik.Services.Clock;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Web.GaldaNo.Shared;

namespace MineVik.Web.GaldaNo.Pages
{
    [Layout(typeof(MineVik.Web.GaldaNo.Shared.Layouts.ExternalLayoutBranded))]
    [Route("/prizeclaim/{claimKey}")]
    [Route("/prizeclaim")]
    public class PrizeClaim : BaseComponentBranded
    {
        private readonly string _id = $"PrizeClaim_{Guid.NewGuid()}";

        /// <summary>
        /// Both fields start empty, so this component draws nothing of its own until initialization
        /// fills them.
        /// </summary>
        private string _content = "";
        private string _redirectUrl = "";
        
        [Inject]
        IClockService ClockService { get; set; }
        
        [Inject]
        IPrizeClaimClient PrizeClaimClient { get; set; }

        
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Parameter]
        public string claimKey { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            // For most error branches _content stays empty, so only the base output is drawn; a
            // null response or an API error with a message also sets content.
            if (string.IsNullOrWhiteSpace(_content))
            {
                return;
            }

            builder.OpenElement(0, "p");
            builder.AddAttribute(1, "class", "text-center mt-3");
            builder.AddAttribute(2, "style", "font-size:18px");
            // The MarkupString cast renders _content as HTML rather than escaped text, which lets
            // the support link and any claim content markup appear as markup.
            builder.AddContent(3, (MarkupString)_content);
            builder.CloseElement();

            // Only the gift-card or no-claim-content branch sets _redirectUrl, so the button
            // appears only there.
            if (string.IsNullOrEmpty(_redirectUrl))
            {
                return;
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row mt-3 text-center");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-12");
            builder.OpenElement(8, "a");
            builder.AddAttribute(9, "class", "btn btn-primary");
            builder.AddAttribute(10, "href", _redirectUrl);
            builder.AddContent(11, "My Earnings");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // The plain "/prizeclaim" route leaves claimKey unset, which lands here.
            if (string.IsNullOrEmpty(claimKey))
            {
                ErrorMessage = "Oops! There was an error with this request. ClaimKey is missing.";
            }
            else
            {
                var apiResponse = await PrizeClaimClient.GetPrizeEntryAsync(claimKey);

                // A null response is reported as a system failure, separate from a response that
                // carries IsError.
                if(apiResponse == null)
                {
                    ErrorMessage = "Oh My! There was a system error. Kindly allow us to investigate.";
                    _content = "Please contact <a href=\"mailto:support@rewardsportal.example\">support@rewardsportal.example</a>";
                }
                else if (apiResponse.IsError)
                {
                    ErrorMessage = "Oops! There was an error with this request.";
                    if (!string.IsNullOrEmpty(apiResponse.Message))
                    {
                        _content = $"Details: {apiResponse.Message}";
                    }
                }
                else
                {
                    var prize = apiResponse.Data;
                    
                    // Redeemed is checked before the dates, so a redeemed prize that has also
                    // expired reports as redeemed.
                    if (prize.IsRedeemed)
                    {
                        ErrorMessage = "Oops! It appears you have already claimed this reward. Please check your 'My Earnings' page.";
                    }
                    else if (!prize.IsStarted(ClockService))
                    {
                        ErrorMessage = $"This reward is not ready to be claimed. Please check back after {prize.CampaignStartDate.ToShortDateString()}";
                    }
                    else if (prize.IsExpired(ClockService))
                    {
                        ErrorMessage = "Uh Oh! Unfortunately this reward has expired.";
                    }
                    else if (prize.IsGiftCard || String.IsNullOrEmpty(prize.PrizeClaimContent))
                    {
                        if(prize.IsGiftCard)
                            _redirectUrl = prize.GidgetUrl;
                        else
                            _redirectUrl = "/my-earnings?pname="+System.Net.WebUtility.UrlEncode(prize.NewPromotionName);

                        _content = $"Congratulations! You have claimed your 2022 Thank You Reward. It now appears on your My Earnings page as \"EOY 2022 Reward.\"";
                    }

                    else
                    {
                        _content = prize.PrizeClaimContent;
                    }
                }
            }

            // Reached on every path, after any awaited call, so loading ends whatever the outcome.
            IsLoading = false;
        }
    }
}
