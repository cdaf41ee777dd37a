/*
 * A new support ticket: a required category, an optional subcategory and a required description of
 * at most 500 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MineVik.Api.Models.SupportTicket;

public class CreateTicketSubmission
{
    [Required(ErrorMessage = "Please choose a question category.")]
    public string QuestionCategory { get; set; }

    /// <summary>
    /// Nullable and without annotations, so validation accepts it when missing.
    /// </summary>
    public string? QuestionSubcategory { get; set; }

    [Required(ErrorMessage = "Please enter a description.")]
    [MaxLength(500, ErrorMessage = "The description must be 500 characters or fewer.")]
    public string Description { get; set; }
}
