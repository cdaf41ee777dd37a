/*
 * Renders a signed-in page where the user picks a vendor for one unredeemed gift card named by the
 * route, then submits that choice. On initialization it loads the user's gift cards from the gift
 * card client. It then subscribes to the reward service's refresh event and starts a background
 * refresh of the tab indicator dot, and only after that does _isLoading drop so the layout
 * renders. Clicking a vendor tile stores that option in _selectedVendorOption, which highlights
 * the tile and swaps the grey confirm button for the active one. Confirming sends a patch with the
 * vendor and gift card ids, asks the reward service to refresh, and navigates on. Disposal removes
 * the event subscription added during initialization.
 */
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Api.Models;
using MineVik.Api.Models.GiftCardApi;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Support;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Blazored.Toast.Services;

namespace MineVik.Web.GaldaNo.Pages.More
{
    /// <summary>
    /// Only users in the "local" role reach this page. The route's guid constraint means a segment
    /// that does not parse as a GUID never matches, so SelectedGiftCardId always holds a parsed
    /// value when the page is shown.
    /// </summary>
    [Authorize(Roles = "local")]
    [Route("/more/rewards/choose-your-giftcard/{selectedGiftCardId:guid}")]
    public class RewardsChooseYourGiftCardOption : BaseGaldaNoAuthPage, IAsyncDisposable
    {
        private string? _errorMessage { get; set; }
        /// <summary>
        /// Draws a title component, then either the loading indicator or the full layout. The full
        /// layout appears twice with the same structure, once as child content of InflightComponent
        /// and once of TicketComponent, each with its own sequence numbers. A change to the layout
        /// has to be made in both copies to keep them alike.
        /// </summary>
        protected override void  BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The base page's output is emitted first, so anything it draws comes before the
            // title.
            base.BuildRenderTree(__builder);
            __builder.OpenComponent<MineVik.Components.PageTitle.DynamicPageTitle>(0);
            __builder.CloseComponent();
            // While OnInitializedAsync is still awaiting the gift card request, _isLoading is
            // true. Only the title and loading indicator are drawn, and the method returns before
            // reading _giftCardInfo or the selection.
            if (_isLoading)
            {
                __builder.OpenComponent<MineVik.Components.Show.ShowLoading>(1);
                __builder.CloseComponent();
                return;
            }
            // The integer passed to each builder call is a fixed sequence number that Blazor's
            // diffing uses to match frames between renders. Numbers must stay constant per call
            // site and rise through the source, so a new element needs fresh numbers rather than
            // ones copied from elsewhere.
            __builder.OpenComponent<MineVik.Components.Channel.InflightComponent>(2);
            __builder.AddAttribute(3, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(4, "div");
                __builder2.AddAttribute(5, "class", "sm-container");
                // Back link, section heading and page heading are static markup and never change
                // between renders.
                __builder2.AddMarkupContent(6, "<div class=\"section-title mb-5\"><h2 class=\"title has-angle-left\"><a class=\"back-button\" href=\"more\"></a>Rewards</h2></div>\r\n\r\n            \r\n            ");
                __builder2.AddMarkupContent(7, "<h2 class=\"title text-blue-3 fw-bold\">Choose Gift Card</h2>\r\n\r\n            \r\n            ");
                __builder2.OpenElement(8, "div");
                __builder2.AddAttribute(9, "class", "row d-flex flex-row-reverse");
                __builder2.OpenElement(10, "div");
                __builder2.AddAttribute(11, "class", "col-12 col-md-4");
                __builder2.OpenElement(12, "div");
                __builder2.AddAttribute(13, "class", "align-items-start");
                __builder2.OpenElement(14, "div");
                __builder2.AddAttribute(15, "class", "nav me-3 justify-content-center training-menu-call w-100");
                __builder2.AddAttribute(16, "id", "v-pills-tab");
                __builder2.AddAttribute(17, "role", "tablist");
                __builder2.OpenElement(18, "div");
                __builder2.AddAttribute(19, "class", "mb-0 row training-tab-menu-call-list justify-content-center");
                // The tab list holds three links; only the middle one is built element by element,
                // because it may carry the indicator dot.
                __builder2.AddMarkupContent(20, "<div style=\"border-top:0px;\" class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Spins</span></strong></a></div>\r\n\r\n                                ");
                __builder2.OpenElement(21, "div");
                __builder2.AddAttribute(22, "class", "training-tab-item-call col-4 col-lg-12");
                __builder2.OpenElement(23, "a");
                __builder2.AddAttribute(24, "href", "more/rewards/wallet");
                __builder2.AddAttribute(25, "class", "nav-link");
                __builder2.AddMarkupContent(26, @"<strong class=""training-tab-item-text""><span>Choose Gift Card </span></strong>");
                // The small red dot after the tab label appears only when the reward service
                // reports the indicator as enabled. The flag is set asynchronously by
                // RefreshChooseYourGiftCardIndicator, so the first render after loading can lack
                // it until that call finishes and re-renders.
                if (_isChooseYourGiftCardIndicatorEnabled)
                {
                    __builder2.AddMarkupContent(27, "<sup><svg width=\"4\" height=\"4\" viewBox=\"0 0 4 4\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><circle cx=\"2\" cy=\"2\" r=\"2\" fill=\"#E91616\"></circle></svg></sup>");
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(28, "\r\n                                ");
                __builder2.AddMarkupContent(29, @"<div class=""training-tab-item-call col-4 col-lg-12""><a href=""more/rewards/your-giftcards"" class=""nav-link""><strong class=""training-tab-item-text""><span>Your Gift Cards</span></strong></a></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                // The choice panel renders only if the loaded list holds a card whose Id equals
                // the route id and whose RedeemedOn is unset. A redeemed card, an unknown id or an
                // empty list, including the empty default left when loading fails, falls through
                // to the no-gift-card message.
                if (_giftCardInfo.Where(x => !x.RedeemedOn.HasValue && x.Id == SelectedGiftCardId).ToList().Count != 0)
                {
                    // The card is looked up again by id alone. Single expects exactly one entry
                    // with that id and throws if the list holds two, a case the check above does
                    // not exclude.
                    var giftCard = _giftCardInfo.Single(x => x.Id == SelectedGiftCardId);
                    var vendorOptions = giftCard.VendorOptions;
                    __builder2.OpenElement(30, "div");
                    __builder2.AddAttribute(31, "class", "col-12 col-md-8");
                    __builder2.OpenElement(32, "div");
                    __builder2.AddAttribute(33, "class", "text-18 text-purple mb-5");
                    __builder2.AddAttribute(34, "style", "text-align:center");
                    __builder2.OpenElement(35, "p");
                    __builder2.AddContent(36, "Please select a ");
                    // "C0" formats the amount as currency with no decimals in the current culture,
                    // so 25 under en-US shows as "$25" and 25.6 rounds to "$26".
                    __builder2.AddContent(37, giftCard.CardAmount.ToString("C0"));
                    __builder2.AddContent(38, " gift card from the options below.");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(39, "\r\n\r\n                            ");
                    __builder2.OpenElement(40, "div");
                    __builder2.AddAttribute(41, "class", "row");
                    __builder2.OpenElement(42, "div");
                    __builder2.AddAttribute(43, "class", "col-12 px-md-0 px-3");
                    __builder2.OpenElement(44, "div");
                    __builder2.AddAttribute(45, "class", "row justify-content-center pb-3");
                    // One tile is drawn per vendor option, in list order. An empty VendorOptions
                    // list gives an empty row, while the confirm button below is still drawn.
                    for (int i = 0; i < vendorOptions.Count; i++)
                    {
                        // vendorOption is declared inside the loop body, so each click lambda
                        // captures its own option and selects the tile it belongs to.
                        var vendorOption = vendorOptions[i];
                        __builder2.OpenElement(46, "div");
                        __builder2.AddAttribute(47, "class", "col-md-2 ranking-table-cell p-4 p-md-1");
                        __builder2.OpenElement(48, "div");
                        __builder2.AddAttribute(49, "class", "row justify-content-center");
                        __builder2.OpenElement(50, "div");
                        __builder2.AddAttribute(51, "class", "col-md-12 col-3 prog-table-cell-centerer");
                        __builder2.OpenElement(52, "button");
                        // The class becomes "active btn-select-vendor" for the stored selection
                        // and " btn-select-vendor" otherwise. The stored selection is an object
                        // taken from this same list by HandleVendorClick, so after a click the
                        // comparison picks out that tile.
                        __builder2.AddAttribute(53, "class", (_selectedVendorOption == vendorOption ? "active" : string.Empty) + " btn-select-vendor");
                        // The callback is created with this component as receiver, so Blazor
                        // re-renders the page after the handler runs. That re-render is what
                        // redraws the highlight and the confirm button state.
                        __builder2.AddAttribute(54, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                        {
                            Console.WriteLine(i);
                            HandleVendorClick(vendorOption);
                        }
                        ));
                        __builder2.AddAttribute(55, "type", "button");
                        __builder2.OpenElement(56, "img");
                        __builder2.AddAttribute(57, "class", "ranking-table-icon");
                        __builder2.AddAttribute(58, "src", vendorOption.VendorImage);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(59, "\r\n                                                                ");
                        __builder2.OpenElement(60, "div");
                        __builder2.AddAttribute(61, "class", "col-md-12 col-9 prog-table-cell-centerer fw-bold text-purple");
                        __builder2.AddAttribute(62, "style", "padding-top:10px");
                        __builder2.AddContent(63, vendorOption.VendorName);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    // A chosen vendor gets the normal confirm button. Without one, the button
                    // carries the disabled class and grey colours.
                    if (_selectedVendorOption != null)
                    {
                        __builder2.OpenElement(64, "div");
                        __builder2.AddAttribute(65, "class", "section-title text-center mb-4");
                        __builder2.AddAttribute(66, "style", "padding-top:50px;padding-bottom:200px;");
                        __builder2.OpenElement(67, "button");
                        __builder2.AddAttribute(68, "type", "button");
                        __builder2.AddAttribute(69, "class", "btn btn-primary rounded-5 fw-bold");
                        // The lambda returns the handler's Task, so Blazor awaits the whole
                        // patch-and-navigate sequence before re-rendering.
                        __builder2.AddAttribute(70, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRedeemVendor()
                        ));
                        __builder2.AddAttribute(71, "style", "border-radius:22px; padding:10px;");
                        __builder2.AddAttribute(72, "href", "more/rewards/your-giftcards");
                        __builder2.AddMarkupContent(73, "\r\n                                            Confirm Selection\r\n                                        ");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    else
                    {
                        __builder2.OpenElement(74, "div");
                        __builder2.AddAttribute(75, "class", "section-title text-center mb-4");
                        __builder2.AddAttribute(76, "style", "padding-top:50px;padding-bottom:200px;");
                        __builder2.OpenElement(77, "button");
                        __builder2.AddAttribute(78, "type", "button");
                        // In this copy the greyed button still has a click handler.
                        // HandleRedeemVendor returns at once when no vendor is selected, so a
                        // click there sends no request.
                        __builder2.AddAttribute(79, "class", "btn btn-primary rounded-5 fw-bold disabled");
                        __builder2.AddAttribute(80, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRedeemVendor()
                        ));
                        __builder2.AddAttribute(81, "style", "border-radius:22px; padding:10px; border-color: #d3d3d3; background:#d3d3d3;");
                        __builder2.AddAttribute(82, "href", "more/rewards/your-giftcards");
                        __builder2.AddMarkupContent(83, "\r\n                                            Confirm Selection\r\n                                        ");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();
                }
                else
                {
                    // Static fallback shown whenever the route id does not match an unredeemed
                    // card in the loaded list.
                    __builder2.AddMarkupContent(84, "<div class=\"col-12 col-md-8\"><div class=\"container\" style=\"text-align:center\"><img src=\"assets/shared/images/roadshow-experience/no-gift-card.png\" class=\"mb-5\" width=\"300\"></div>\r\n                            <div class=\"text-18 text-purple mb-5\" style=\"text-align:center\"><p style=\"padding-bottom:100px\">You currently don’t have any new gift cards to choose from. Earn some spins and get yourself some big rewards!</p></div></div>");
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            )));
            __builder.CloseComponent();
            __builder.AddMarkupContent(85, "\r\n    ");
            // Second copy of the same layout, given to TicketComponent as child content. It reads
            // the same fields, so selection and indicator state are shared with the first copy.
            __builder.OpenComponent<MineVik.Components.Channel.TicketComponent>(86);
            __builder.AddAttribute(87, "ChildContent", ((Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenElement(88, "div");
                __builder2.AddAttribute(89, "class", "sm-container");
                __builder2.AddMarkupContent(90, "<div class=\"section-title mb-5\"><h2 class=\"title has-angle-left\"><a class=\"back-button\" href=\"more\"></a>Rewards</h2></div>\r\n\r\n            \r\n            ");
                __builder2.AddMarkupContent(91, "<h2 class=\"title text-blue-3 fw-bold\">Choose Gift Card</h2>\r\n\r\n            \r\n            ");
                __builder2.OpenElement(92, "div");
                __builder2.AddAttribute(93, "class", "row d-flex flex-row-reverse");
                __builder2.OpenElement(94, "div");
                __builder2.AddAttribute(95, "class", "col-12 col-md-4");
                __builder2.OpenElement(96, "div");
                __builder2.AddAttribute(97, "class", "align-items-start");
                __builder2.OpenElement(98, "div");
                __builder2.AddAttribute(99, "class", "nav me-3 justify-content-center training-menu-call w-100");
                __builder2.AddAttribute(100, "id", "v-pills-tab");
                __builder2.AddAttribute(101, "role", "tablist");
                __builder2.OpenElement(102, "div");
                __builder2.AddAttribute(103, "class", "mb-0 row training-tab-menu-call-list justify-content-center");
                __builder2.AddMarkupContent(104, "<div style=\"border-top:0px;\" class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/rewards\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span>Spins</span></strong></a></div>\r\n\r\n                                ");
                __builder2.OpenElement(105, "div");
                __builder2.AddAttribute(106, "class", "training-tab-item-call col-4 col-lg-12");
                __builder2.OpenElement(107, "a");
                __builder2.AddAttribute(108, "href", "more/rewards/wallet");
                __builder2.AddAttribute(109, "class", "nav-link");
                __builder2.AddMarkupContent(110, @"<strong class=""training-tab-item-text""><span>Choose Gift Card </span></strong>");
                if (_isChooseYourGiftCardIndicatorEnabled)
                {
                    __builder2.AddMarkupContent(111, "<sup><svg width=\"4\" height=\"4\" viewBox=\"0 0 4 4\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><circle cx=\"2\" cy=\"2\" r=\"2\" fill=\"#E91616\"></circle></svg></sup>");
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(112, "\r\n                                ");
                __builder2.AddMarkupContent(113, @"<div class=""training-tab-item-call col-4 col-lg-12""><a href=""more/rewards/your-giftcards"" class=""nav-link""><strong class=""training-tab-item-text""><span>Your Gift Cards</span></strong></a></div>");
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                __builder2.CloseElement();
                // Same unredeemed-card check as in the first copy, with the same fallback when it
                // fails.
                if (_giftCardInfo.Where(x => !x.RedeemedOn.HasValue && x.Id == SelectedGiftCardId).ToList().Count != 0)
                {
                    var giftCard = _giftCardInfo.Single(x => x.Id == SelectedGiftCardId);
                    var vendorOptions = giftCard.VendorOptions;
                    __builder2.OpenElement(114, "div");
                    __builder2.AddAttribute(115, "class", "col-12 col-md-8");
                    __builder2.OpenElement(116, "div");
                    __builder2.AddAttribute(117, "class", "text-18 text-purple mb-5");
                    __builder2.AddAttribute(118, "style", "text-align:center");
                    __builder2.OpenElement(119, "p");
                    __builder2.AddContent(120, "Please select a ");
                    __builder2.AddContent(121, giftCard.CardAmount.ToString("C0"));
                    __builder2.AddContent(122, " gift card from the options below.");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(123, "\r\n\r\n                            ");
                    __builder2.OpenElement(124, "div");
                    __builder2.AddAttribute(125, "class", "row");
                    __builder2.OpenElement(126, "div");
                    __builder2.AddAttribute(127, "class", "col-12 px-md-0 px-3");
                    __builder2.OpenElement(128, "div");
                    __builder2.AddAttribute(129, "class", "row justify-content-center pb-3");
                    for (int i = 0; i < vendorOptions.Count; i++)
                    {
                        var vendorOption = vendorOptions[i];
                        __builder2.OpenElement(130, "div");
                        __builder2.AddAttribute(131, "class", "col-md-2 ranking-table-cell p-4 p-md-1");
                        __builder2.OpenElement(132, "div");
                        __builder2.AddAttribute(133, "class", "row justify-content-center");
                        __builder2.OpenElement(134, "div");
                        __builder2.AddAttribute(135, "class", "col-md-12 col-3 prog-table-cell-centerer");
                        __builder2.OpenElement(136, "button");
                        __builder2.AddAttribute(137, "class", (_selectedVendorOption == vendorOption ? "active" : string.Empty) + " btn-select-vendor");
                        // Same per-tile selection handler as in the first copy; it captures this
                        // iteration's vendorOption.
                        __builder2.AddAttribute(138, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () =>
                        {
                            Console.WriteLine(i);
                            HandleVendorClick(vendorOption);
                        }
                        ));
                        __builder2.AddAttribute(139, "type", "button");
                        __builder2.OpenElement(140, "img");
                        __builder2.AddAttribute(141, "class", "ranking-table-icon");
                        __builder2.AddAttribute(142, "src", vendorOption.VendorImage);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(143, "\r\n                                                                ");
                        __builder2.OpenElement(144, "div");
                        __builder2.AddAttribute(145, "class", "col-md-12 col-9 prog-table-cell-centerer fw-bold text-purple");
                        __builder2.AddAttribute(146, "style", "padding-top:10px");
                        __builder2.AddContent(147, vendorOption.VendorName);
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    if (_selectedVendorOption != null)
                    {
                        __builder2.OpenElement(148, "div");
                        __builder2.AddAttribute(149, "class", "section-title text-center mb-4");
                        __builder2.AddAttribute(150, "style", "padding-top:50px;padding-bottom:200px;");
                        __builder2.OpenElement(151, "button");
                        __builder2.AddAttribute(152, "type", "button");
                        __builder2.AddAttribute(153, "class", "btn btn-primary rounded-5 fw-bold");
                        __builder2.AddAttribute(154, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => HandleRedeemVendor()
                        ));
                        __builder2.AddAttribute(155, "style", "border-radius:22px; padding:10px;");
                        __builder2.AddAttribute(156, "href", "more/rewards/your-giftcards");
                        __builder2.AddMarkupContent(157, "\r\n                                            Confirm Selection\r\n                                        ");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    else
                    {
                        // In this copy the greyed button is plain static markup with no click
                        // handler, so clicking it triggers nothing.
                        __builder2.AddMarkupContent(158, "<div class=\"section-title text-center mb-4\" style=\"padding-top:50px;padding-bottom:200px;\"><button type=\"button\" class=\"btn btn-primary rounded-5 fw-bold disabled\" style=\"border-radius:22px; padding:10px; border-color: #d3d3d3; background:#d3d3d3;\" href=\"more/rewards/your-giftcards\">\r\n                                            Confirm Selection\r\n                                        </button></div>");
                    }
                    __builder2.CloseElement();
                }
                else
                {
                    __builder2.AddMarkupContent(159, "<div class=\"col-12 col-md-8\"><div class=\"container\" style=\"text-align:center\"><img src=\"assets/shared/images/roadshow-experience/no-gift-card.png\" class=\"mb-5\" width=\"300\"></div>\r\n                            <div class=\"text-18 text-purple mb-5\" style=\"text-align:center\"><p style=\"padding-bottom:100px\">You currently don’t have any new gift cards to choose from. Earn some spins and get yourself some big rewards!</p></div></div>");
                }
                __builder2.CloseElement();
                __builder2.CloseElement();
            }
            )));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Runs once per page instance. It loads cards, subscribes to the refresh event, starts the
        /// indicator fetch and clears the loading flag, in that order.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // While this await is pending, Blazor renders with _isLoading still true, which shows
            // only the loading indicator.
            ApiResponse<IEnumerable<GiftCardItemResponseV2>>? giftCardsResponse = await GiftCardClient.GetGiftCards();
            // A null response or one flagged IsError leaves _giftCardInfo at its empty default.
            // The method does not return after navigating, so the subscription and the loading
            // flag below still run.
            if (giftCardsResponse != null && !giftCardsResponse.IsError)
            {
                _giftCardInfo = giftCardsResponse.Data;
            }
            else
            {
                // AddQueryString URL-encodes the message and appends it as the m query parameter
                // to the error route. forceLoad false keeps the navigation inside the running app
                // without a full reload.
                Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load giftcard [RWD100]."), forceLoad: false);
            }

            // This subscription pairs with the removal in DisposeAsync. Passing a method group
            // both times lets the same handler be removed later.
            RewardService.RefreshUnclaimedGiftCardCount += RefreshChooseYourGiftCardIndicator;
            // Called once directly so the indicator is fetched even if the event never fires. The
            // call does not wait for the fetch to finish.
            RefreshChooseYourGiftCardIndicator();

            // Clearing the flag last lets the render that follows this method draw the full layout
            // instead of the loading indicator.
            _isLoading = false;
        }

        /// <summary>
        /// Bound from the guid route segment and used both to find the card and as the entry id in
        /// the patch.
        /// </summary>
        [Parameter]
        public Guid SelectedGiftCardId { get; set; }

        [Inject]
        private IRewardService RewardService { get; set; } = default!;

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        [Inject]
        private IToastService ToastService { get; set; } = default!;

        [Inject]
        private IGiftCardClient GiftCardClient { get; set; } = default!;

        /// <summary>
        /// Per-instance string made of the RewardsWallet type name, an underscore and a fresh GUID,
        /// so two instances of the page get different values.
        /// </summary>
        private string _id { get; } = $"{nameof(RewardsWallet)}_{Guid.NewGuid()}";

        /// <summary>
        /// Null until the user clicks a tile. It drives the tile highlight, the confirm button
        /// style and the early return in HandleRedeemVendor.
        /// </summary>
        private VendorOption? _selectedVendorOption { get; set; }

        /// <summary>
        /// Starts true so the first render, before data arrives, shows only the loading indicator.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        private bool _hasInitializedContent { get; set; } = false;

        /// <summary>
        /// Written from a background task in RefreshChooseYourGiftCardIndicator and read during
        /// rendering to show or hide the tab dot.
        /// </summary>
        bool _isChooseYourGiftCardIndicatorEnabled { get; set; } = false;

        /// <summary>
        /// Starts as an empty set so renders before or without a successful load still run the
        /// Where check and show the fallback.
        /// </summary>
        private IEnumerable<GiftCardItemResponseV2> _giftCardInfo { get; set; } = new HashSet<GiftCardItemResponseV2>();

        /// <summary>
        /// Only stores the option. The redraw comes from the event callback re-rendering the
        /// component.
        /// </summary>
        private void HandleVendorClick(VendorOption newVendorOptionItem)
        {
            _selectedVendorOption = newVendorOptionItem;
        }

        private async Task HandleRedeemVendor()
        {
            // Guards clicks that arrive with nothing chosen, such as the greyed button in the
            // first layout copy.
            if (_selectedVendorOption == null)
            {
                return;
            }

            // The vendor id comes from the chosen tile and the entry id from the route.
            var giftCardUpdateRequest = new GiftCardSelectVendorModel
            {
                VendorId = _selectedVendorOption.VendorId,
                GiftCardEntryId = SelectedGiftCardId,
            };

            // A null response or one flagged IsError sends the user to the error route with the
            // failure message. Otherwise the reward service is refreshed and the user leaves for
            // the card's detail page.
            var response = await GiftCardClient.PatchGiftCardRedemption(giftCardUpdateRequest);
            if (response != null && !response.IsError)
            {
                // Awaited first, so navigation happens only after the reward service's refresh
                // call has completed.
                await RewardService.TriggerRefreshUnclaimedGiftCardCount();
                // Leads to the gift card detail page for the same id that came in on this page's
                // route.
                Navigation.NavigateTo($"/more/rewards/your-giftcards/{SelectedGiftCardId}", forceLoad: false);
           }
            else
            {
                Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to select gift card [RCYGCO100]."), forceLoad: false);
            }
        }

        /// <summary>
        /// Starts the indicator fetch in the background and returns immediately. The void,
        /// parameterless signature lets it be attached to RefreshUnclaimedGiftCardCount with += and
        /// also called directly.
        /// </summary>
        void RefreshChooseYourGiftCardIndicator()
        {
            Task.Run(async () =>
            {
                _isChooseYourGiftCardIndicatorEnabled = await RewardService.GetIsChooseYourGiftCardIndicatorsEnabled();
                // The Task.Run body runs off the renderer's synchronization context, so
                // StateHasChanged is sent through InvokeAsync to run on the component's
                // dispatcher.
                await InvokeAsync(StateHasChanged);
            });
        }

        /// <summary>
        /// Removing the handler stops the reward service's event from calling back into a page that
        /// has left the render tree. It also stops the service from keeping a reference to the
        /// page.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            RewardService.RefreshUnclaimedGiftCardCount -= RefreshChooseYourGiftCardIndicator;
        }
    }
}
