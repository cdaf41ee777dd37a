/*
 * Shows a modal that sends the pending order submission for address verification as soon as it
 * initializes, then lets the user choose the original or the suggested address, which is written
 * back into that submission. Choosing either address moves the modal from the SelectAddress step
 * to ConfirmAddress. The code awaiting the modal gets Ok(true) on submit. It gets a cancelled
 * result on cancel, or when verification fails, in which case the modal also navigates to the
 * error page.
 */
using MineVik.Api.Models.ApplicationOrder;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.Shared.Data.Models;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using System;
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Shared.Modals
{
    public partial class ConfirmApplicationOrderModal : ComponentBase
    {
        [CascadingParameter]
        public BlazoredModalInstance BlazoredModal { get; set; }
        [Parameter]
        public ApplicationOrderFormStatusItem ApplicationOrderFormStatusItem { get; set; }
        [Parameter]
        public ApplicationOrderSubmission ApplicationOrderSubmission { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private IApplicationOrderClient ApplicationOrderClient { get; set; }
        /// <summary>
        /// Starts at SelectAddress, the enum's zero value, and keeps it until one of the address
        /// handlers runs.
        /// </summary>
        private ConfirmApplicationOrderState _confirmApplicationOrderState { get; set; }
        /// <summary>
        /// Set only when verification succeeds; both address handlers read it, so they need that
        /// success.
        /// </summary>
        private ApplicationOrderAddressVerificationItem _applicationOrderAddressVerificationItem { get; set; }

        /// <summary>
        /// Stays true until the verification call returns, whether it succeeded or failed.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        protected override async Task OnInitializedAsync()
        {
            var response = await ApplicationOrderClient.PostAddressVerification(ApplicationOrderSubmission);
            if (response.IsError)
            {
                // Builds a relative URL such as error?m=Unexpected%20error..., with the message
                // URL-encoded as the m query parameter, before the modal closes as cancelled.
                Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Unexpected error occurred during address verification."));
                await BlazoredModal.CloseAsync(ModalResult.Cancel());
            }
            else
            {
                _applicationOrderAddressVerificationItem = response.ParsedResponse.Data;
            }
            _isLoading = false;
        }

        public async Task HandleCancelAsync()
        {
            await BlazoredModal.CancelAsync();
        }

        public async Task HandleSubmitAsync()
        {
            await BlazoredModal.CloseAsync(ModalResult.Ok(true));
        }

        private void HandleSelectOriginalAddress()
        {
            // Overwrites all five address fields of the submission, so the chosen address fully
            // replaces what it held before.
            ApplicationOrderSubmission.Address1 = _applicationOrderAddressVerificationItem.OriginalAddress.Address1;
            ApplicationOrderSubmission.Address2 = _applicationOrderAddressVerificationItem.OriginalAddress.Address2;
            ApplicationOrderSubmission.City = _applicationOrderAddressVerificationItem.OriginalAddress.City;
            ApplicationOrderSubmission.State = _applicationOrderAddressVerificationItem.OriginalAddress.State;
            ApplicationOrderSubmission.ZipCode = _applicationOrderAddressVerificationItem.OriginalAddress.ZipCode;
            _confirmApplicationOrderState = ConfirmApplicationOrderState.ConfirmAddress;
        }

        private void HandleSelectSuggestedAddress()
        {
            ApplicationOrderSubmission.Address1 = _applicationOrderAddressVerificationItem.SuggestedAddress.Address1;
            ApplicationOrderSubmission.Address2 = _applicationOrderAddressVerificationItem.SuggestedAddress.Address2;
            ApplicationOrderSubmission.City = _applicationOrderAddressVerificationItem.SuggestedAddress.City;
            ApplicationOrderSubmission.State = _applicationOrderAddressVerificationItem.SuggestedAddress.State;
            ApplicationOrderSubmission.ZipCode = _applicationOrderAddressVerificationItem.SuggestedAddress.ZipCode;
            _confirmApplicationOrderState = ConfirmApplicationOrderState.ConfirmAddress;
        }
        /// <summary>
        /// Drives which step the modal shows; only the two address handlers change it.
        /// </summary>
        public enum ConfirmApplicationOrderState
        {
            SelectAddress = 0,
            ConfirmAddress = 1
        }
    }
}
