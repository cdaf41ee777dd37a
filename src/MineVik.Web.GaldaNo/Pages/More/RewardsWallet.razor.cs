/*
 * Renders a gift-card wallet page that lists the user's unredeemed gift cards, each linking to a
 * page where a reward is chosen, or shows an empty-state message when none remain. Initialization
 * fetches the cards from the gift card client. If that call fails, it redirects to an error route.
 * It then subscribes to the reward service's refresh event and triggers a refresh once. The
 * handler asks the service whether the "Choose Gift Card" tab needs its red dot and re-renders
 * through InvokeAsync. Disposal removes that subscription.
 */
using MineVik.Api.Models.GiftCardApi;
using MineVik.Components.Channel;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Support;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Pages.More;

/// <summary>
/// Authorization attributes combine, so access needs an authenticated user in the "local" role. The
/// second route also binds a GUID path segment to SelectedGiftCardId.
/// </summary>
[Authorize]
[Authorize(Roles = "local")]
[Route("/more/rewards/wallet")]
[Route("/more/rewards/wallet/{selectedGiftCardId:guid}")]
public class RewardsWallet : BaseGaldaNoAuthPage, IAsyncDisposable
{
    [Inject] private IRewardService RewardService { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IToastService ToastService { get; set; }
    [Inject] private IGiftCardClient GiftCardClient { get; set; }

    /// <summary>
    /// Starts true so the first render shows ShowLoading; OnInitializedAsync clears it only after
    /// both the fetch and the refresh trigger have been awaited.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    /// <summary>
    /// Getter-only with an initializer, so the GUID is generated once per component instance and
    /// the container id stays stable across re-renders.
    /// </summary>
    private string _id { get; } = $"{nameof(RewardsWallet)}_{Guid.NewGuid()}";
    private string _errorMessage { get; set; }

    /// <summary>
    /// Starts as an empty set so a render before loading, or after a failed load, filters and
    /// enumerates nothing instead of hitting null.
    /// </summary>
    private IEnumerable<GiftCardItemResponseV2> _giftCardInfo { get; set; } = new HashSet<GiftCardItemResponseV2>();

    private bool _hasInitializedContent { get; set; }

    /// <summary>
    /// Written from a background task in RefreshChooseYourGiftCardIndicator and read in
    /// RenderRewardsContent to decide whether the tab shows its red dot.
    /// </summary>
    private bool _isChooseYourGiftCardIndicatorEnabled { get; set; }

    [Parameter]
    public Guid SelectedGiftCardId { get; set; }

    /// <summary>
    /// The base tree is written first, then the page title and a container div whose contents
    /// depend on the loading flag.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        base.BuildRenderTree(builder);
        builder.OpenComponent<DynamicPageTitle>(0);
        builder.CloseComponent();
        builder.AddMarkupContent(1, "\r\n");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", _id);
        builder.AddAttribute(4, "class", "container");

        if (_isLoading)
        {
            builder.OpenComponent<ShowLoading>(5);
            builder.CloseComponent();
        }
        else
        {
            // The same content fragment is supplied twice, once to InflightComponent and once to
            // TicketComponent, each with its own empty-state wording. The lambda defers building
            // it until that component renders its ChildContent.
            builder.OpenComponent<InflightComponent>(6);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content => RenderRewardsContent(content,
                "You currently don't have any new gift cards to choose from. Earn some spins and get yourself some big rewards!")));
            builder.CloseComponent();
            builder.AddMarkupContent(8, "\r\n        ");
            builder.OpenComponent<TicketComponent>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(content => RenderRewardsContent(content,
                "You don’t currently have any new gift cards to choose from. Earn some spins and get yourself some big rewards!")));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Writes into the fragment's own builder, so sequence numbers restart at zero here. The row is
    /// flex-row-reverse, so the navigation column is declared first but laid out after the card
    /// column.
    /// </summary>
    private void RenderRewardsContent(RenderTreeBuilder builder, string emptyMessage)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "sm-container");
        builder.AddMarkupContent(2, "<div class=\"section-title mb-5\"><h2 class=\"title has-angle-left\"><a class=\"back-button\" href=\"more\"></a>Rewards</h2></div>\r\n");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "row d-flex flex-row-reverse");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-12 col-md-4");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "align-items-start");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "nav me-3 justify-content-center training-menu-call w-100");
        builder.AddAttribute(11, "id", "v-pills-tab");
        builder.AddAttribute(12, "role", "tablist");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "mb-0 row training-tab-menu-call-list justify-content-center");
        builder.AddMarkupContent(15, "<div style=\"border-top:0px;\" class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Spins</span></strong></a></div>\r\n");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "training-tab-item-call col-4 col-lg-12");
        builder.OpenElement(18, "a");
        builder.AddAttribute(19, "href", "more/rewards/wallet");
        builder.AddAttribute(20, "class", "nav-link");
        builder.AddMarkupContent(21, "<strong class=\"training-tab-item-text\"><span>Choose Gift Card </span></strong>");
        // The dot markup is emitted only while the flag is true. A later refresh that flips the
        // flag adds or removes it on the next render.
        if (_isChooseYourGiftCardIndicatorEnabled)
        {
            builder.AddMarkupContent(22, "<sup><svg width=\"4\" height=\"4\" viewBox=\"0 0 4 4\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><circle cx=\"2\" cy=\"2\" r=\"2\" fill=\"#E91616\"></circle></svg></sup>");
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(23, "<div class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards/your-giftcards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Your Gift Cards</span></strong></a></div>");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-12 col-md-8");

        // A card counts as unclaimed when RedeemedOn is null. With three cards where one has
        // RedeemedOn set, two cards render. ToList makes the count check and the loop share one
        // evaluation.
        var unclaimedGiftCards = _giftCardInfo.Where(x => !x.RedeemedOn.HasValue).ToList();
        if (unclaimedGiftCards.Count != 0)
        {
            builder.AddMarkupContent(26, "<h2 class=\"title text-blue-3 fw-bold\">Choose Gift Card</h2>\r\n");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "giftcard-container");

            // Every iteration reuses the same sequence numbers and no key is set, so the renderer
            // matches card elements by position when the list changes between renders.
            foreach (var giftCard in unclaimedGiftCards)
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "card-content-wrapper-rewards-giftcard text-white mb-5");
                builder.AddAttribute(31, "style");
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "section-title text-center mb-4");

                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "rewards-giftcard-inline");
                builder.AddAttribute(36, "style");
                builder.AddMarkupContent(37, "<p style=\"text-align:left; font-size:20px\" class=\"fw-bold\">Gift Card</p>\r\n");
                builder.OpenElement(38, "p");
                builder.AddAttribute(39, "style", "text-align:left; font-size:42px");
                builder.AddAttribute(40, "class", "fw-bold");
                // "C0" formats the amount as currency with no decimal places in the current
                // culture. For example, 50 becomes "$50" under en-US.
                builder.AddContent(41, giftCard.CardAmount.ToString("C0"));
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(42, "div");
                builder.AddAttribute(43, "style", "padding:10px");
                builder.OpenElement(44, "a");
                builder.AddAttribute(45, "class", "btn btn-giftcard-cta btn-primary rounded-5 fw-bold text-blue-3");
                builder.AddAttribute(46, "style");
                // Each card's button links to the choose page with that card's Id in the path.
                builder.AddAttribute(47, "href", $"more/rewards/choose-your-giftcard/{giftCard.Id}");
                builder.AddContent(48, "Choose Your Reward Today");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(49, "p");
                builder.AddAttribute(50, "class", "fw-bold");
                builder.AddAttribute(51, "style", "font-size:15px; padding:10px;");
                builder.AddContent(52, "Select and claim giftcard by ");
                // Reading .Value assumes every unclaimed card carries a RedeemByDate; a null there
                // throws InvalidOperationException during rendering.
                builder.AddContent(53, giftCard.RedeemByDate.Value.ToString("MM/dd/yy"));
                builder.CloseElement();

                builder.OpenElement(54, "div");
                builder.AddAttribute(55, "class", "giftcard-bottom-left");
                builder.OpenElement(56, "p");
                builder.AddAttribute(57, "style");
                builder.OpenElement(58, "em");
                builder.AddContent(59, giftCard.CampaignDisplayName);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            // The explanatory accordion is emitted only alongside a non-empty card list. The empty
            // branch below has no such section.
            builder.AddMarkupContent(60, "<div id=\"giftcard-info\"><div class=\"accordion-flush pb-3\" id=\"accordionExample\"><div class=\"accordion-item\"><h2 class=\"accordion-header faq-header\" id=\"headingOne\"><button class=\"accordion-button faq-header\" type=\"button\" data-bs-toggle=\"collapse\" data-bs-target=\"#collapseOne\" aria-expanded=\"true\" aria-controls=\"collapseOne\"><span>How do gift cards work?</span></button></h2>\r\n"
                + "<div id=\"collapseOne\" class=\"accordion-collapse collapse show\" aria-labelledby=\"headingOne\" data-bs-parent=\"#accordionExample\"><div class=\"accordion-body text-purple\" style=\"font-size:13px;\"><ul><li style=\"padding:5px;\">Click on ‘Choose Your Reward Today’ and select which gift card you want.</li>\r\n"
                + "<li style=\"padding:5px;\">The selected gift card will appear under 'Your Gift Cards' with the gift code. Click on the card to copy the code, and it will take you to the merchant's website where you can paste the code (and PIN, if required) into your account.</li>\r\n"
                + "<li style=\"padding:5px;\">Year-to-date gift card earnings will be visible in “Your Gift Cards” prior earnings section as soon as they have been claimed.</li>\r\n"
                + "<li style=\"padding:5px;\">A gift card is not considered claimed until a selection is made. Any pending gift cards not claimed <strong>after 60 days</strong> will be removed and the amount forfeited. Gift cards do not expire once claimed.</li></ul></div></div></div></div></div>");
        }
        else
        {
            // Used whenever no unredeemed card exists, including after a failed load that left the
            // initial empty set in place.
            builder.AddMarkupContent(61, "<h2 class=\"title text-blue-3 fw-bold\">Your Gift Cards</h2>\r\n");
            builder.AddMarkupContent(62, "<div class=\"container\" style=\"text-align:center\"><img src=\"assets/shared/images/roadshow-experience/no-gift-card.png\" class=\"mb-5\" width=\"300\"></div>\r\n");
            // The caller's message is concatenated straight into the markup string, so it is
            // rendered as HTML rather than as escaped text.
            builder.AddMarkupContent(63, "<div class=\"text-18 text-purple mb-5\" style=\"text-align:center\"><p style=\"padding-bottom:100px\">" + emptyMessage + "</p></div>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The gift cards load before the event subscription. Clearing the loading flag last ensures
    /// the post-initialization render shows content.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var response = await GiftCardClient.GetGiftCards();

        // A null response is treated like an error response. In both cases, _giftCardInfo keeps
        // its previous value and the method still goes on to subscribe and trigger.
        if (response == null || response.IsError)
        {
            // Builds a relative URI of the form "error?m=" followed by the URL-encoded message.
            // The error page reads it from the query string.
            Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load giftcard [RWD100]."));
        }
        else
        {
            _giftCardInfo = response.Data;
        }

        // Subscribing before triggering means that, if the trigger raises the event, this page's
        // handler already receives it.
        RewardService.RefreshUnclaimedGiftCardCount += RefreshChooseYourGiftCardIndicator;
        await RewardService.TriggerRefreshUnclaimedGiftCardCount();

        _isLoading = false;
    }

    /// <summary>
    /// Task.Run makes the handler return immediately, without waiting for the indicator lookup.
    /// InvokeAsync moves StateHasChanged back onto the renderer's synchronization context, because
    /// the continuation runs on a thread-pool thread.
    /// </summary>
    private void RefreshChooseYourGiftCardIndicator()
    {
        Task.Run(async () =>
        {
            _isChooseYourGiftCardIndicatorEnabled = await RewardService.GetIsChooseYourGiftCardIndicatorsEnabled();
            await InvokeAsync(StateHasChanged);
        });
    }

    /// <summary>
    /// Unsubscribing stops the service from keeping a reference to this page and from invoking the
    /// handler after the component is gone.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        RewardService.RefreshUnclaimedGiftCardCount -= RefreshChooseYourGiftCardIndicator;
    }
}
