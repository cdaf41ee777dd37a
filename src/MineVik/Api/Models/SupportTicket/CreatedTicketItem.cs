/*
 * The id the server returns for a newly created ticket.
 */
namespace MineVik.Api.Models.SupportTicket;

public class CreatedTicketItem
{
    public long Id { get; set; }
}
