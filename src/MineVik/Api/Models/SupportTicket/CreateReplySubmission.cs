/*
 * A ticket reply; data annotations require its body and cap it at 500 characters, each rule with
 * its own message.
 */
using System.ComponentModel.DataAnnotations;

namespace MineVik.Api.Models.SupportTicket;

public class CreateReplySubmission
{
    [Required(ErrorMessage = "Please enter a reply.")]
    [MaxLength(500, ErrorMessage = "The reply must be 500 characters or fewer.")]
    public string Body { get; set; }
}
