using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Shared.Layouts
{
    public partial class ExternalLayoutBranded : LayoutComponentBase
    {
    }
}
