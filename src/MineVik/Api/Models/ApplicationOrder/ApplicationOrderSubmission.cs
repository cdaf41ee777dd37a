using System.ComponentModel.DataAnnotations;

namespace MineVik.Api.Models.ApplicationOrder;

/// <summary>
/// The application order form: who orders, where to ship, how many applications and whether pens come with them.
/// </summary>
public class ApplicationOrderSubmission : ApplicationOrderAddressItem
{
    [StringLength(3, ErrorMessage = "Initials are at most 3 letters.")]
    public string? Initials { get; set; }

    [Required(ErrorMessage = "Phone Number is required.")]
    [RegularExpression(@"^\d{3}-?\d{3}-?\d{4}$", ErrorMessage = "Enter a 10-digit phone number.")]
    public string? PhoneNumber { get; set; }

    public int ApplicationQuantity { get; set; } = 250;

    public bool ArePensOrdered { get; set; }
}
