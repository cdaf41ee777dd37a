/*
 * Sets the inherited AirlineName value, then runs the base initialization with that value already
 * in place.
 */
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Shared.Airline.Name;

public class PiedmontAirlinesComponent : AirlineNameFilterComponent
{
    protected override async Task OnInitializedAsync()
    {
        AirlineName = "Piedmont Airlines";
        await base.OnInitializedAsync();
    }
}
