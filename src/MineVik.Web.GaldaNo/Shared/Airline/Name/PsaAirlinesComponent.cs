/*
 * Assigns AirlineName first, then lets the base component initialize with the value already set.
 */
using System.Threading.Tasks;

namespace MineVik.Web.GaldaNo.Shared.Airline.Name;

public class PsaAirlinesComponent : AirlineNameFilterComponent
{
    protected override async Task OnInitializedAsync()
    {
        AirlineName = "PSA Airlines";
        await base.OnInitializedAsync();
    }
}
