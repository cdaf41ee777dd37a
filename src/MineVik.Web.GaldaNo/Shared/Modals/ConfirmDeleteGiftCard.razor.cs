/*
 * Shows a confirmation modal for deleting a gift card that reports the user's choice without
 * calling any service itself. Confirming closes it with Ok(true) and cancelling closes it as
 * cancelled, so any deletion is left to the code awaiting the result.
 */
using MineVik.Services.HttpClients.Abstract;
using Blazored.Modal;
using Blazored.Modal.Services;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace MineVik.Web.GaldaNo.Shared.Modals
{
    [Authorize(Roles = "local")]
    public partial class ConfirmDeleteGiftCard : BaseGaldaNoAuthPage
    {
        [CascadingParameter]
        public BlazoredModalInstance BlazoredModal { get; set; }
        [Inject]
        private IJSRuntime JsRuntime { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private IToastService ToastService { get; set; }
        [Inject]
        private IGiftCardClient GiftCardClient { get; set; }

        private bool _isLoading { get; set; } = true;
        private string _errorMessage { get; set; } = null;

        [Parameter]
        public Guid GiftCardEntryId { get; set; }

        [CascadingParameter]
        public IModalService Modal { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Nothing is fetched on initialization, so loading ends at once.
            _isLoading = false;
        }

        public async Task HandleDeleteCard()
        {
            // Returns only the confirmation; the card named by GiftCardEntryId is not acted on
            // here.
            await BlazoredModal.CloseAsync(ModalResult.Ok(true));
        }

        public async Task HandleCancelAsync()
        {
            await BlazoredModal.CancelAsync();
        }
    }
}
