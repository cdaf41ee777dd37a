/*
 * Shows a promotion registration page to users in the "local" role. On initialization it fetches
 * the user's opt-in item, maps the item's flags to one of four OptInState values, and renders
 * either a register button or a coloured message panel, each followed by the deadline and then the
 * item's HTML content. Clicking register posts the segment key and reruns LoadPage so the state
 * becomes current, shows a toast, and asks the sync service to refresh the global message.
 * _isLoading hides the whole body behind a spinner, and _isOptInSubmissionLoading swaps only the
 * panel for a spinner while the post is pending. A failed load or post navigates to an error route
 * carrying a message.
 */
using System.Net;
using System.Threading.Tasks;
using MineVik.Api.Models.PromotionOptIn;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Sync;
using MineVik.Web.GaldaNo.Shared;
using MineVik.Web.GaldaNo.Shared.Layouts;
using MineVik.Web.GaldaNo.Shared.Toast;
using Blazored.Toast;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages
{
    [Route("/promotion-register")]
    [Authorize(Roles = "local")]
    public class PromotionOptIn : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Renders the deadline as the full month name, the day without padding and a four-digit
        /// year.
        /// </summary>
        private const string DeadlineFormat = "MMMM d, yyyy";

        private const string RegisterArrowIcon =
            "<span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path><path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span>";

        /// <summary>
        /// Starts true so the first render shows the spinner instead of dereferencing
        /// _promotionOptInItem before LoadPage assigns it.
        /// </summary>
        private bool _isLoading { get; set; } = true;
        
        private PromotionOptInItem _promotionOptInItem { get; set; }

        private bool _isOptInSubmissionLoading { get; set; }

        /// <summary>
        /// Holds the default until LoadPage picks a state from the loaded item.
        /// </summary>
        private OptInState _optInState { get; set; } = OptInState.MissedOptIn;

        /// <summary>
        /// Each value selects one panel in BuildRenderTree, and only OkToOptIn renders the register
        /// button.
        /// </summary>
        public enum OptInState
        {
            OkToOptIn,
            OptedIn,
            MissedOptIn,
            OnLeaveNoOptIn
        }
        
        [Inject] private ISyncService SyncService { get; set; }
        [Inject] private IToastService ToastService { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private IPromotionOptInClient PromotionOptInClient { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);

            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();

            if (_isLoading)
            {
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "container");
                builder.OpenComponent<ShowLoading>(3);
                builder.CloseComponent();
                builder.CloseElement();
                return;
            }

            builder.OpenElement(4, "section");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "container");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row g-0");
            // While the post is pending the panel, and with it the button, is replaced by a
            // spinner, so the button is not on screen to click again.
            if (_isOptInSubmissionLoading)
            {
                builder.OpenComponent<ShowLoading>(9);
                builder.CloseComponent();
            }
            else
            {
                switch (_optInState)
                {
                    case OptInState.OkToOptIn:
                        // Regions give each helper its own sequence-number space, so the helpers
                        // can number from 0 without clashing with the numbers used here.
                        builder.OpenRegion(10);
                        RenderRegisterPanel(builder);
                        builder.CloseRegion();
                        break;
                    case OptInState.OptedIn:
                        builder.OpenRegion(11);
                        RenderMessagePanel(builder, "bg-primary", "text-white");
                        builder.CloseRegion();
                        break;
                    case OptInState.MissedOptIn:
                        builder.OpenRegion(12);
                        RenderMessagePanel(builder, "bg-gray-2", "text-blue-8");
                        builder.CloseRegion();
                        break;
                    case OptInState.OnLeaveNoOptIn:
                        builder.OpenRegion(13);
                        RenderMessagePanel(builder, "bg-leave-of-absence", "text-white");
                        builder.CloseRegion();
                        break;
                }
            }
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "row g-0");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-12");
            // The null-conditional yields null when the item has no Content object, instead of
            // throwing.
            builder.AddContent(18, (MarkupString)_promotionOptInItem.Content?.Content);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the panel with the register button and the deadline
        /// </summary>
        private void RenderRegisterPanel(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-12 bg-blue-8 text-center px-4 px-md-5 py-3 py-md-4");

            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "btn btn-blue-arrow rounded-6 mb-3");
            builder.AddAttribute(4, "type", "button");
            // Creating the callback with this as receiver makes the component re-render after the
            // handler's task completes.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, HandleOptInButtonClick));
            builder.AddMarkupContent(6, "Register now ");
            builder.AddMarkupContent(7, RegisterArrowIcon);
            builder.CloseElement();

            RenderDeadline(builder, 8, "text-white");

            builder.CloseElement();
        }

        /// <summary>
        /// Renders the panel with the promotion message and the deadline
        /// </summary>
        private void RenderMessagePanel(RenderTreeBuilder builder, string backgroundClass, string textClass)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"col-12 {backgroundClass} text-center px-4 px-md-5 py-3 py-md-4");

            builder.OpenElement(2, "h2");
            builder.AddAttribute(3, "class", $"{textClass} mb-3 mb-md-5 fs-20px fs-md-30px fw-bold");
            builder.AddContent(4, _promotionOptInItem.Message);
            builder.CloseElement();

            RenderDeadline(builder, 5, textClass);

            builder.CloseElement();
        }

        /// <summary>
        /// Opening a region at the caller's sequence number lets both panels emit this same block
        /// under their own numbers (8 in the register panel, 5 in the message panels).
        /// </summary>
        private void RenderDeadline(RenderTreeBuilder builder, int sequence, string textClass)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h2");
            builder.AddAttribute(1, "class", $"{textClass} mb-0 fs-20px fs-md-30px fw-bold");
            builder.AddContent(2, "Deadline: ");
            builder.AddContent(3, _promotionOptInItem.OptInSegmentDateEnd.ToString(DeadlineFormat));
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadPage();
        }

        /// <summary>
        /// Load promotion opt-in details
        /// </summary>
        private async Task LoadPage()
        {
            // Set again because the post-opt-in reload also comes through here, showing the
            // full-page spinner during that reload.
            _isLoading = true;
            var apiResponse = await PromotionOptInClient.GetOptIn();

            if (apiResponse.IsError == false)
            {
                _promotionOptInItem = apiResponse.ParsedResponse.Data;

                // Redirect to un-branded home page if we have a 200 with no opt-in item for some reason
                if (apiResponse.StatusCode == HttpStatusCode.OK && _promotionOptInItem == null)
                {
                    // Returns before _isLoading is cleared, so the spinner stays while navigation
                    // happens.
                    Navigation.NavigateTo("/", false);
                    return;
                }

                // Branch order decides ties: being in the segment wins over being on leave. Leave
                // only matters while the period is open. For example, a user who is not in the
                // segment, whether or not on leave, gets MissedOptIn once the period has closed.
                if (_promotionOptInItem.IsUserInOptInSegment)
                {
                    _optInState = OptInState.OptedIn;
                }
                else if (_promotionOptInItem.IsUserOnLeave && _promotionOptInItem.IsOptInPeriodOpen)
                {
                    _optInState = OptInState.OnLeaveNoOptIn;
                }
                // Scenario: Not in opt-in segment + period is open
                else if (_promotionOptInItem.IsUserInOptInSegment == false && _promotionOptInItem.IsOptInPeriodOpen)
                {
                    _optInState = OptInState.OkToOptIn;
                }
                else
                {
                    _optInState = OptInState.MissedOptIn;
                }
            }
            else
            {
                // The bracketed code distinguishes this load failure from the post failure below.
                var errorMessage = "Failed to load promotion opt-in status. [POI1000]";

                // AddQueryString appends the message as an encoded "m" parameter to the relative
                // "error" path.
                Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", errorMessage),
                    false);
                return;
            }

            _isLoading = false;
        }

        /// <summary>
        /// Attempts to opt-in the  user into a promotion
        /// </summary>
        private async Task HandleOptInButtonClick()
        {
            // Guards against a click when the loaded state does not allow opting in.
            if (_optInState == OptInState.OkToOptIn)
            {
                _isOptInSubmissionLoading = true;
                // Posts the segment key from the item loaded earlier.
                var optInResult = await PromotionOptInClient.PostOptIn(_promotionOptInItem.OptInSegmentKeyName);

                if (optInResult.IsError == false)
                {
                    // Reload the page to display the opted-in content
                    await LoadPage();

                    // Display toast message
                    var toastParams = new ToastParameters();
                    // The toast body comes from the post response and is passed to
                    // SupportSuccessToast as its "Message" parameter.
                    toastParams.Add("Message", optInResult.ParsedResponse.Data.Toast.Body);
                    ToastService.ShowToast<SupportSuccessToast>(toastParams);

                    // Trigger refresh of the global top message if the user is opted into this campaign
                    SyncService.TriggerRefreshGlobalMessage();
                }
                else
                {
                    var errorMessage = "Failed to opt into promotion. [POI1100]";

                    Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", errorMessage),
                        false);
                }

                // Cleared after both branches; on failure the page is already navigating away.
                _isOptInSubmissionLoading = false;
            }
        }
    }
}
