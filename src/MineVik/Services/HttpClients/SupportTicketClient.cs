/*
 * Runs the support ticket flow: read the form fields, create a ticket, list tickets, open one by
 * id, reply, and rate satisfaction. Creating and replying send the submission together with
 * browser-selected files through SendMultipartAsync. The rating goes as an ordinary POST body.
 * Every call returns an ApiResponse.
 */
using Microsoft.AspNetCore.Components.Forms;
using MineVik.Api.Models;
using MineVik.Api.Models.SupportTicket;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SupportTicketClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISupportTicketClient
{
    public Task<ApiResponse<TicketFormFieldsItem>> GetSupportTicketFormFieldsAsync() => GetAsync<TicketFormFieldsItem>("api/support/tickets/form-fields");

    /// <summary>
    /// Files are IBrowserFile items from Blazor's file input, and they travel with the submission
    /// in one multipart request.
    /// </summary>
    public Task<ApiResponse<CreatedTicketItem>> PostSupportTicketAsync(CreateTicketSubmission submission, List<IBrowserFile> files) =>
        SendMultipartAsync<CreatedTicketItem>("api/support/tickets", submission, files);

    public Task<ApiResponse<List<TicketListItemLite>>> GetSupportTicketListAsync() => GetAsync<List<TicketListItemLite>>("api/support/tickets");

    public Task<ApiResponse<TicketDetailItem>> GetSupportTicketAsync(long id) => GetAsync<TicketDetailItem>($"api/support/tickets/{id}");

    public Task<ApiResponse<ConversationItem>> PostSupportTicketReply(long id, CreateReplySubmission submission, List<IBrowserFile> files) =>
        SendMultipartAsync<ConversationItem>($"api/support/tickets/{id}/replies", submission, files);

    /// <summary>
    /// The rating reply is read as a nullable int.
    /// </summary>
    public Task<ApiResponse<int?>> PostSupportTicketSatisfactionRating(long id, CreateSatisfactionRatingSubmission submission) =>
        SendAsync<int?>(HttpMethod.Post, $"api/support/tickets/{id}/satisfaction-rating", submission);
}
