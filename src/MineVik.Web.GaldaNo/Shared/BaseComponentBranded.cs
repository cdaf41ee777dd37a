using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Components.Show;
using MineVik.Web.GaldaNo.Shared.Show;

namespace MineVik.Web.GaldaNo.Shared;

/// <summary>
/// A public page that loads its data: it shows the loading state, then any error in the branded form.
/// </summary>
public abstract class BaseComponentBranded : ComponentBase
{
    public bool IsLoading { get; set; } = true;

    public string ErrorMessage { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsLoading)
        {
            builder.OpenComponent<ShowLoading>(0);
            builder.CloseComponent();
        }
        else if (!string.IsNullOrWhiteSpace(ErrorMessage))
        {
            builder.OpenComponent<ShowErrorBranded>(1);
            builder.AddAttribute(2, nameof(ShowErrorBranded.ErrorMessage), ErrorMessage);
            builder.CloseComponent();
        }
    }
}
