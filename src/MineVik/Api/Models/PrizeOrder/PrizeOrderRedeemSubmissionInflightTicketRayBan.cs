/*
 * The redeem form for shipping a prize order: lens choice, country, a US-style address and a phone
 * number, tied to the order by its id.
 */
using System.ComponentModel.DataAnnotations;

namespace MineVik.Api.Models.PrizeOrder;

public class PrizeOrderRedeemSubmissionInflightTicketRayBan
{
    public Guid PrizeOrderId { get; set; }

    [Required]
    public string Country { get; set; }

    [Required(ErrorMessage = "Please choose a lens.")]
    public string LensColor { get; set; }

    [Required(ErrorMessage = "Please enter your address.")]
    public string Address1 { get; set; }

    public string? Address2 { get; set; }

    [Required(ErrorMessage = "Please enter your city.")]
    public string City { get; set; }

    /// <summary>
    /// Any two letters in either case pass, such as tx.
    /// </summary>
    [Required(ErrorMessage = "Please enter your state."), RegularExpression("^[A-Za-z]{2}$", ErrorMessage = "Please enter a 2-letter state.")]
    public string State { get; set; }

    /// <summary>
    /// Exactly five digits; 12345-6789 fails.
    /// </summary>
    [Required(ErrorMessage = "Please enter your zip code."), RegularExpression(@"^\d{5}$", ErrorMessage = "Please enter a 5-digit zip code.")]
    public string ZipCode { get; set; }

    /// <summary>
    /// Phone applies the framework's loose phone-number check rather than a fixed pattern.
    /// </summary>
    [Required(ErrorMessage = "Please enter your phone number."), Phone]
    public string PhoneNumber { get; set; }
}
