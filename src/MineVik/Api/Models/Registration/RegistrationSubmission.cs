/*
 * The contact details a user registers with, and whether SMS is wanted.
 */
namespace MineVik.Api.Models.Registration;

public class RegistrationSubmission
{
    public string EmailAddress { get; set; }

    public string PhoneNumber { get; set; }

    public bool SMS { get; set; }
}
