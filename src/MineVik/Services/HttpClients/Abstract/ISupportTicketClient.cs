/*
 * Support ticket calls: read the form's categories, create a ticket with browser files attached,
 * list tickets, read one by id, reply with files, and rate a ticket, which returns a nullable
 * number.
 */
using Microsoft.AspNetCore.Components.Forms;
using MineVik.Api.Models;
using MineVik.Api.Models.SupportTicket;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISupportTicketClient
{
    Task<ApiResponse<TicketFormFieldsItem>> GetSupportTicketFormFieldsAsync();

    Task<ApiResponse<CreatedTicketItem>> PostSupportTicketAsync(CreateTicketSubmission submission, List<IBrowserFile> files);

    Task<ApiResponse<List<TicketListItemLite>>> GetSupportTicketListAsync();

    Task<ApiResponse<TicketDetailItem>> GetSupportTicketAsync(long id);

    Task<ApiResponse<ConversationItem>> PostSupportTicketReply(long id, CreateReplySubmission submission, List<IBrowserFile> files);

    Task<ApiResponse<int?>> PostSupportTicketSatisfactionRating(long id, CreateSatisfactionRatingSubmission submission);
}
