using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Components;
using MineVik.Web.GaldaNo.Shared.Show;

namespace MineVik.Web.GaldaNo.Shared;

/// <summary>
/// A public page that loads its data: it shows the loading state, then any error in the branded form.
/// </summary>
public abstract class BaseComponentBranded : BaseComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsLoading || string.IsNullOrWhiteSpace(ErrorMessage))
        {
            base.BuildRenderTree(builder);
            return;
        }
        builder.OpenComponent<ShowErrorBranded>(1);
        builder.AddAttribute(2, nameof(ShowErrorBranded.ErrorMessage), ErrorMessage);
        builder.CloseComponent();
    }
}
