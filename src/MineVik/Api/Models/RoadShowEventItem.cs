/*
 * One road show event: its id, hub, date span, location and whether the user is signed up.
 */
namespace MineVik.Api.Models;

public class RoadShowEventItem
{
    public Guid RoadShowEventId { get; set; }

    public string HubId { get; set; }

    public DateTime StartDate { get; set; }

    public DateTime EndDate { get; set; }

    public string Location { get; set; }

    public bool IsSignedUp { get; set; }
}
