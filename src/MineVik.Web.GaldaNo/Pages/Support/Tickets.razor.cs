/*
 * Lists the signed-in user's support tickets and takes a satisfaction rating per ticket.
 * Initialization refreshes the unread-ticket indicators, then fetches the ticket list. A rating
 * submit marks that ticket as submitting, posts the rating, then records either an error or a
 * completed survey before re-rendering.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SupportTicket;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Extensions;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Support;
using MineVik.Web.GaldaNo.Shared.Support;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Pages.Support;

[Authorize(Roles = "local")]
public partial class Tickets : BaseGaldaNoAuthPage
{
    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private ISupportService SupportService { get; set; }

    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    [Inject]
    private ISupportTicketClient SupportTicketClient { get; set; }

    [Parameter]
    [SupplyParameterFromQuery]
    public int? htid { get; set; }

    /// <summary>
    /// Starts true so the page can show a loading state, and is cleared once loading finishes,
    /// whether or not it succeeded.
    /// </summary>
    private bool _isLoading { get; set; } = true;
    private List<TicketListItemLite> _supportTickets { get; set; } = new List<TicketListItemLite>();
    private string _loadSupportTicketsErrorMessage { get; set; } = string.Empty;

    /// <summary>
    /// One message is shared by all tickets, so it shows the most recent rating failure, whichever
    /// ticket it came from.
    /// </summary>
    private string _satisfactionRatingErrorMessage { get; set; } = string.Empty;

    protected override async Task OnInitializedAsync()
    {
        await LoadSupportTickets();

        _isLoading = false;
    }

    private async Task LoadSupportTickets()
    {
        await SupportService.TriggerRefreshUnreadTicketIndicatorsAsync();

        var apiResponse = await SupportTicketClient.GetSupportTicketListAsync();

        // A null response and an error response both land here, and the list keeps its empty
        // initial value.
        if (apiResponse != null && !apiResponse.IsError)
        {
            _supportTickets = apiResponse.Data;
        }
        else
        {
            _loadSupportTicketsErrorMessage = "Failed to load questions.";
        }
    }

    private async Task HandleValidSatisfactionRatingSubmitAsync(int rating, TicketListItemLite ticketListItemLite)
    {
        ticketListItemLite.IsSubmittingSurvey = true;

        // Cleared first so an earlier failure's text does not linger through a successful retry.
        _satisfactionRatingErrorMessage = string.Empty;

        var satisfactionRating = new CreateSatisfactionRatingSubmission() { Rating = rating };

        var apiResponse = await SupportTicketClient.PostSupportTicketSatisfactionRating(ticketListItemLite.Id, satisfactionRating);

        if (apiResponse == null)
        {
            _satisfactionRatingErrorMessage = $"Failed to create support question satisfaction rating.";
        }
        else if (apiResponse.IsError)
        {
            _satisfactionRatingErrorMessage = apiResponse.Message;
        }
        else
        {
            ticketListItemLite.IsSurveySubmitted = true;
        }

        // Reset on every outcome, so the ticket's rating form can be used again after a failure.
        ticketListItemLite.IsSubmittingSurvey = false;

        StateHasChanged();
    }
}
