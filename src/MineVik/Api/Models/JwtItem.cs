/*
 * A sign-in token, its owner's employee number, and its UTC expiry.
 */
namespace MineVik.Api.Models;

public class JwtItem
{
    public string EmployeeNumber { get; set; }

    public string Token { get; set; }

    public DateTime UtcExpiration { get; set; }
}
