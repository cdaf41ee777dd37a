/*
 * Carries the rating a user gives a support ticket.
 */
namespace MineVik.Api.Models.SupportTicket;

public class CreateSatisfactionRatingSubmission
{
    public int Rating { get; set; }
}
