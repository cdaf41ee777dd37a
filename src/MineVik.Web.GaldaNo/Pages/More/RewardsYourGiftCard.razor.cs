/*
 * Shows the signed-in user's claimed gift cards with a side navigation, building the whole page by
 * hand through a render tree. On initialization it loads the cards from the gift card client,
 * subscribes to the reward service's refresh event and starts a background check for the "Choose
 * Gift Card" indicator; until loading finishes, only a loading component is rendered. Only cards
 * with a RedeemedOn value are listed, and each has a discard button that asks for confirmation in
 * a modal, deletes the card on the server and then filters it out of the local list. The event
 * subscription made during initialization is undone in DisposeAsync, so the two must stay paired.
 */
using MineVik.Api.Models.GiftCardApi;
using MineVik.Api.Models;
using MineVik.Components.Channel;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Layouts;
using MineVik.Web.GaldaNo.Shared.Modals;
using Blazored.Modal;
using Blazored.Modal.Services;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.WebUtilities;
using MineVik.Web.GaldaNo.Services.Support;

namespace MineVik.Web.GaldaNo.Pages.More
{

	/// <summary>
	/// When the shorter route matches, SelectedGiftCardId keeps its default Guid.Empty; the guid
	/// constraint means a non-guid last segment matches neither route.
	/// </summary>
	[Authorize(Roles = "local")]
	[Route(template: "/more/rewards/your-giftcards/{selectedGiftCardId:guid}")]
	[Route(template: "/more/rewards/your-giftcards")]

	public class RewardsYourGiftCard : BaseGaldaNoAuthPage, IAsyncDisposable
	{
		private string? _errorMessage { get; set; }
		private string? _removeMessage { get; set; }
		/// <summary>
		/// Rendered as raw HTML in the content column; it renders nothing until a delete fails.
		/// </summary>
		private MarkupString _serverErrorMessage { get; set; }
		private bool _hasInitializedContent { get; set; }
		private VendorOption? _selectedVendorOption { get; set; }
		/// <summary>
		/// Written from a background task in RefreshChooseYourGiftCardIndicator; when true, a small
		/// dot is added after the "Choose Gift Card" link text.
		/// </summary>
		private bool _isChooseYourGiftCardIndicatorEnabled { get; set; }

		[Inject]
		private IRewardService RewardService { get; set; } = default!;

		/// <summary>
		/// Comes from an enclosing cascading value, not from injection; HandleDelete needs it to
		/// show the confirmation dialog.
		/// </summary>
		[CascadingParameter]
		public IModalService Modal { get; set; }

		[Inject]
		private IJSRuntime JsRuntime { get; set; }

		[Inject]
		private NavigationManager Navigation { get; set; }
		[Inject]
		private IToastService ToastService { get; set; }

		[Inject]
		private IGiftCardClient GiftCardClient { get; set; }
		[Parameter] public Guid SelectedGiftCardId { get; set; }

		/// <summary>
		/// Starts true because the first render can run before the awaited load in
		/// OnInitializedAsync completes, so the loading component shows instead of an empty list.
		/// </summary>
		private bool _isLoading { get; set; } = true;

		/// <summary>
		/// The GUID suffix makes the outer div's id differ for every instance of this component.
		/// </summary>
		private string _id { get; } = $"{nameof(RewardsWallet)}_{Guid.NewGuid()}";

		/// <summary>
		/// Starts as an empty set so rendering has something to enumerate; after a delete it
		/// becomes a deferred Where query over the previous sequence.
		/// </summary>
		private IEnumerable<GiftCardItemResponseV2> _giftCardInfo { get; set; } =
			new HashSet<GiftCardItemResponseV2>();

		/// <summary>
		/// The sequence numbers are fixed literals per call site, which Blazor's diffing relies on,
		/// so any new element needs its own unchanging number.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			base.BuildRenderTree(builder);
			builder.OpenElement(0, "div");
			builder.AddAttribute(1, "id", _id);
			builder.AddAttribute(2, "class", "container");
			if (_isLoading)
			{
				builder.OpenComponent<ShowLoading>(3);
				builder.CloseComponent();
			}
			else
			{
				builder.OpenComponent<InflightComponent>(4);
				// The same fragment is handed as child content to both InflightComponent and
				// TicketComponent.
				builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderRewardsContent);
				builder.CloseComponent();
				builder.AddMarkupContent(6, "\r\n        ");
				builder.OpenComponent<TicketComponent>(7);
				builder.AddAttribute(8, "ChildContent", (RenderFragment)RenderRewardsContent);
				builder.CloseComponent();
			}
			builder.CloseElement();
		}

		/// <summary>
		/// Builds a two-column row; flex-row-reverse reverses the visual order of the navigation
		/// column and the content column compared with their order in the tree.
		/// </summary>
		private void RenderRewardsContent(RenderTreeBuilder builder)
		{
			builder.OpenElement(10, "div");
			builder.AddAttribute(11, "class", "sm-container");
			builder.AddMarkupContent(12, "<div class=\"section-title mb-5\"><h2 class=\"title has-angle-left\"><a class=\"back-button\" href=\"more\"></a>Rewards</h2></div>\r\n\r\n                \r\n                \r\n                ");
			builder.OpenElement(13, "div");
			builder.AddAttribute(14, "class", "row d-flex flex-row-reverse");
			builder.AddAttribute(15, "style", "padding:20px");

			builder.OpenElement(16, "div");
			builder.AddAttribute(17, "class", "col-12 col-md-4");
			builder.OpenElement(18, "div");
			builder.AddAttribute(19, "class", "align-items-start");
			builder.OpenElement(20, "div");
			builder.AddAttribute(21, "class", "nav me-3 justify-content-center training-menu-call w-100");
			builder.AddAttribute(22, "id", "v-pills-tab");
			builder.AddAttribute(23, "role", "tablist");
			builder.OpenElement(24, "div");
			builder.AddAttribute(25, "class", "mb-0 row training-tab-menu-call-list justify-content-center");
			builder.AddMarkupContent(26, "<div style=\"border-top:0px;\" class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Spins</span></strong></a></div>\r\n\r\n                                    ");
			builder.OpenElement(27, "div");
			builder.AddAttribute(28, "class", "training-tab-item-call col-4 col-lg-12");
			builder.OpenElement(29, "a");
			builder.AddAttribute(30, "href", "more/rewards/wallet");
			builder.AddAttribute(31, "class", "nav-link");
			builder.AddMarkupContent(32, "<strong class=\"training-tab-item-text\"><span>Choose Gift Card </span></strong>");
			if (_isChooseYourGiftCardIndicatorEnabled)
			{
				builder.AddMarkupContent(33, "<sup><svg width=\"4\" height=\"4\" viewBox=\"0 0 4 4\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><circle cx=\"2\" cy=\"2\" r=\"2\" fill=\"#E91616\"></circle></svg></sup>");
			}
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(34, "\r\n                                    ");
			builder.AddMarkupContent(35, "<div class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards/your-giftcards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Your Gift Cards</span></strong></a></div>");
			// These four calls close, in order, the tab list row, the tablist div, the
			// align-items-start div and the col-md-4 column.
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(36, "\r\n                    \r\n                    \r\n                    ");

			builder.OpenElement(37, "div");
			builder.AddAttribute(38, "class", "col-12 col-md-8");
			builder.AddMarkupContent(39, "<h2 class=\"title text-blue-3 fw-bold\">Your Gift Cards</h2>");
			builder.AddContent(103, _serverErrorMessage);

			// ToList runs the filter once, so Count and the loop do not each re-run it, nor any
			// Where chained on by earlier deletes. When the list is empty or no card is redeemed,
			// the else branch shows the empty-state image and text, and the usage help is omitted.
			var redeemedCards = _giftCardInfo.Where(x => x.RedeemedOn.HasValue).ToList();
			if (redeemedCards.Count != 0)
			{
				foreach (var card in redeemedCards)
				{
					RenderGiftCard(builder, card);
				}
				builder.AddMarkupContent(100, "<div id=\"giftcard-info\"><div class=\"accordion-flush pb-3\" id=\"accordionExample\"><div class=\"accordion-item\"><h2 class=\"accordion-header faq-header\" id=\"headingOne\"><button class=\"accordion-button faq-header\" type=\"button\" data-bs-toggle=\"collapse\" data-bs-target=\"#collapseOne\" aria-expanded=\"true\" aria-controls=\"collapseOne\"><span>How do I use my gift card?</span></button></h2>\r\n                                            <div id=\"collapseOne\" class=\"accordion-collapse collapse show\" aria-labelledby=\"headingOne\" data-bs-parent=\"#accordionExample\"><div class=\"accordion-body text-purple\" style=\"font-size:13px;\"><ul><li style=\"padding:5px;\">Click the card to be taken to the merchant’s redemption information. You will be able to copy the code (and PIN, if required) into your account.</li>\r\n                                                        <li style=\"padding:5px;\"><strong>CyviVel®</strong> Cash does not track your gift card balance. Check with the merchant for the available balance.\r\n                                                        </li>\r\n                                                        <li style=\"padding:5px;\">Gift cards do not expire once claimed.</li></ul></div></div></div></div>\r\n\r\n                                    <div class=\"section-title text-center mb-4\" style=\"padding-top:100px;\"><a class=\"btn btn-primary rounded-5 fw-bold \" style=\"border-radius:22px; padding:10px;\" href=\"my-earnings\">My Earnings</a></div></div>");
			}
			else
			{
				builder.AddMarkupContent(101, "<div class=\"container\" style=\"text-align:center\"><img src=\"assets/shared/images/roadshow-experience/no-gift-card.png\" class=\"mb-5\" width=\"300\"></div>\r\n                                ");
				builder.AddMarkupContent(102, "<div class=\"text-18 text-purple mb-5\" style=\"text-align:center\"><p style=\"padding-bottom:100px\">You currently have no claimed gift cards. Be sure to check 'Choose Gift Card' for any gift cards you have not claimed yet.</p></div>");
			}
			// Closes the col-md-8 column; the next two calls close the row and the sm-container
			// div.
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
		}

		/// <summary>
		/// Called once per card inside a loop, so sequence numbers 40–97 repeat for every card;
		/// with no key set, Blazor matches cards by position when the list shrinks. The card's
		/// background colour is concatenated straight into the style attribute.
		/// </summary>
		private void RenderGiftCard(RenderTreeBuilder builder, GiftCardItemResponseV2 card)
		{
			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "card-content-wrapper-rewards-your-giftcard text-white mb-5");
			builder.AddAttribute(42, "style", "position:relative;background-image:none; background-color:" + card.VendorDisplayBackgroundColor);

			builder.OpenElement(43, "div");
			builder.AddAttribute(44, "class", "section-title text-center mb-4");

			builder.OpenElement(45, "div");
			builder.AddAttribute(46, "class", "rewards-giftcard-inline");
			builder.AddAttribute(47, "style");
			builder.OpenElement(48, "p");
			builder.AddAttribute(49, "style", "text-align:left; font-size:20px");
			builder.AddAttribute(50, "class", "fw-bold");
			builder.AddContent(51, card.CardType);
			builder.AddContent(52, " Gift Card");
			builder.CloseElement();
			builder.AddMarkupContent(53, "\r\n                                                ");
			builder.OpenElement(54, "p");
			builder.AddAttribute(55, "style", "text-align:left; font-size:42px");
			builder.AddAttribute(56, "class", "fw-bold");
			// "C0" formats as currency with no decimals in the current culture; under en-US, 50
			// gives "$50" and 49.99 rounds to "$50".
			builder.AddContent(57, card.CardAmount.ToString("C0"));
			builder.CloseElement();
			builder.CloseElement();
			builder.AddMarkupContent(58, "\r\n                                            ");

			builder.OpenElement(59, "div");
			builder.AddAttribute(60, "style", "padding:10px");
			builder.OpenElement(61, "a");
			builder.AddAttribute(62, "class", "btn btn btn-giftcard-cta rounded-5 fw-bold text-blue-3");
			builder.AddAttribute(63, "style");
			builder.AddAttribute(64, "href", card.ClaimUrl);
			builder.AddAttribute(65, "target", "_blank");
			builder.AddContent(66, "Click Card to Redeem");
			builder.CloseElement();
			builder.CloseElement();

			// Only null selects the single-line layout; an empty PIN string still gets the
			// two-line code and PIN block.
			if (card.CardPin != null)
			{
				builder.OpenElement(67, "div");
				builder.AddAttribute(68, "class");
				builder.AddAttribute(69, "style", "text-align:center");
				builder.OpenElement(70, "p");
				builder.AddAttribute(71, "class", "fw-bold");
				builder.AddAttribute(72, "style", "font-size:15px;");
				builder.AddContent(73, "Code: ");
				builder.AddContent(74, card.CardNumber);
				builder.CloseElement();
				builder.AddMarkupContent(75, "\r\n                                                        ");
				builder.OpenElement(76, "p");
				builder.AddAttribute(77, "class", "fw-bold");
				builder.AddAttribute(78, "style", "font-size:15px;margin-top:-15px;");
				builder.AddContent(79, "PIN: ");
				builder.AddContent(80, card.CardPin);
				builder.CloseElement();
				builder.CloseElement();
			}
			else
			{
				builder.OpenElement(81, "p");
				builder.AddAttribute(82, "class", "fw-bold");
				builder.AddAttribute(83, "style", "font-size:15px; padding:10px; text-align:center");
				builder.AddContent(84, "Code: ");
				builder.AddContent(85, card.CardNumber);
				builder.CloseElement();
			}

			builder.OpenElement(86, "div");
			builder.AddAttribute(87, "class", "giftcard-bottom-left");
			builder.OpenElement(88, "p");
			builder.AddAttribute(89, "style");
			builder.OpenElement(90, "em");
			builder.AddContent(91, card.CampaignDisplayName);
			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();

			// Closes the section-title div; the discard button that follows sits inside the card
			// wrapper, whose position:relative anchors the button's absolutely positioned icon.
			builder.CloseElement();
			builder.AddMarkupContent(92, "\r\n\r\n                                        ");

			builder.OpenElement(93, "button");
			builder.AddAttribute(94, "type", "button");
			builder.AddAttribute(95, "class", "btn-plain");
			// The lambda captures this card's Id. Because the callback's receiver is this
			// component, Blazor re-renders it after HandleDelete completes, which is how a removed
			// card disappears.
			builder.AddAttribute(96, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleDelete(card.Id)));
			builder.AddMarkupContent(97, "<img src=\"assets/shared/images/roadshow-experience/discard-icon.png\" class=\"mb-5\" style=\"right:-5px; position:absolute;\">");
			builder.CloseElement();

			builder.CloseElement();
		}

		/// <summary>
		/// The page is not initialized until this method returns, because IsLoading is cleared only
		/// at its end, after both the load and the subscription.
		/// </summary>
		protected override async Task OnInitializedAsync()
		{
			var response = await GiftCardClient.GetGiftCards();
			// A null response and an error response are both treated as a failed load, and
			// _giftCardInfo then keeps its empty set.
			if (response != null && !response.IsError)
			{
				_giftCardInfo = response.Data;
			}
			else
			{
				// AddQueryString URL-encodes the message into the "m" parameter of the relative
				// "error" path. Execution continues after NavigateTo, so the subscription still
				// happens and loading is still cleared.
				Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load giftcard [RWD100]."));
			}

			// Subscribing before the first call means later refresh notifications from the service
			// also update the indicator.
			RewardService.RefreshUnclaimedGiftCardCount += RefreshChooseYourGiftCardIndicator;
			RefreshChooseYourGiftCardIndicator();

			_isLoading = false;
		}

		/// <summary>
		/// Shows a confirmation modal with the card's id as its GiftCardEntryId parameter; a
		/// cancelled dialog changes nothing.
		/// </summary>
		protected async Task HandleDelete(Guid cardId)
		{
			ModalParameters parameters = new ModalParameters();
			parameters.Add("GiftCardEntryId", cardId);
			var options = new ModalOptions()
			{
				HideCloseButton = true,
				Position = ModalPosition.Middle
			};

			var confirmModal = Modal.Show<ConfirmDeleteGiftCard>(parameters, options);
			var result = await confirmModal.Result;
			if (result.Confirmed)
			{
				var deleteGiftCardResponse = await GiftCardClient.DeleteGiftCard(cardId);
				// On failure the card stays in the list and the fixed message appears above the
				// cards.
				if (deleteGiftCardResponse.IsError)
				{
					_serverErrorMessage = (MarkupString)"Failed to delete Giftcard.";
				}
				else
				{
					// Removes every entry with this Id from the local list rather than reloading
					// from the server.
					_giftCardInfo = _giftCardInfo.Where(x =>
					{
						return x.Id != cardId;
					});
				}
			}
		}

		/// <summary>
		/// The task is started and not awaited, so callers, including the reward service's event,
		/// return at once. Because the result arrives off the renderer's context, InvokeAsync is
		/// used to run StateHasChanged back on it.
		/// </summary>
		private void RefreshChooseYourGiftCardIndicator()
		{
			Task.Run(async () =>
			{
				_isChooseYourGiftCardIndicatorEnabled = await RewardService.GetIsChooseYourGiftCardIndicatorsEnabled();
				await InvokeAsync(StateHasChanged);
			});
		}

		public async ValueTask DisposeAsync() 
		{
			// Removes the handler added in OnInitializedAsync, so the service no longer calls into
			// this disposed page.
			RewardService.RefreshUnclaimedGiftCardCount -= RefreshChooseYourGiftCardIndicator;
		}
	}
}
