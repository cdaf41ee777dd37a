using MineVik.Components.Layouts;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Shared.Layouts
{
    [Layout(typeof(BaseAuthLayout))]
    public partial class EmptyAuthLayout : LayoutComponentBase
    {
    }
}
