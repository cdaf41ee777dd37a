/*
 * A field sales manager's profile: a match flag, photo, names, bio, and lists of hub airlines, hub
 * states and email addresses, which start null.
 */
namespace MineVik.Api.Models.MeetTheTeam;

public class FieldSalesManagerItem
{
    public bool IsMatch { get; set; }

    public string PhotoUrl { get; set; }

    public string FirstName { get; set; }

    public string FullName { get; set; }

    public string Bio { get; set; }

    public IEnumerable<string> HubAirlines { get; set; }

    public IEnumerable<string> HubStates { get; set; }

    public IEnumerable<string> EmailAddresses { get; set; }
}
