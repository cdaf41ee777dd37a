/*
 * A validated US shipping address that can also turn itself into display lines.
 */
using System.ComponentModel.DataAnnotations;

namespace MineVik.Api.Models.ApplicationOrder;

/// <summary>
/// A shipping address of an application order.
/// </summary>
public class ApplicationOrderAddressItem
{
    [Required(ErrorMessage = "Street Address 1 is required.")]
    public string? Address1 { get; set; }

    public string? Address2 { get; set; }

    [Required(ErrorMessage = "City is required.")]
    public string? City { get; set; }

    /// <summary>
    /// Only uppercase codes from the list pass; ca fails.
    /// </summary>
    [Required(ErrorMessage = "State is required.")]
    [RegularExpression("^(AL|AK|AR|AZ|CA|CO|CT|DC|DE|FL|GA|HI|IA|ID|IL|IN|KS|KY|LA|MA|MD|ME|MI|MN|MO|MS|MT|NC|NE|NH|NJ|NM|NV|NY|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WI|WV|WY)$", ErrorMessage = "Select a valid state.")]
    public string? State { get; set; }

    [Required(ErrorMessage = "Zip Code is required.")]
    [RegularExpression(@"^\d{5}$", ErrorMessage = "Zip Code must be 5 digits.")]
    public string? ZipCode { get; set; }

    /// <summary>
    /// The city line always contains ", ", so it is never dropped. Address1 A, no Address2, City C,
    /// State TX and Zip 12345 give two lines: A, and C, TX 12345.
    /// </summary>
    public List<string> GetAsLines() =>
        new[] { Address1, Address2, $"{City}, {State} {ZipCode}" }.Where(l => !string.IsNullOrWhiteSpace(l)).ToList()!;
}
