/*
 * Fills the inherited AirlineName before delegating to the base component's initialization.
 */
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Shared.Airline.Name;

public class UsAirwaysComponent : AirlineNameFilterComponent
{
    protected override async Task OnInitializedAsync()
    {
        AirlineName = "US Airways";
        await base.OnInitializedAsync();
    }
}
