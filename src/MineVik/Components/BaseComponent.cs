using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Components.Show;

namespace MineVik.Components;

/// <summary>
/// A component that loads its data: it shows the loading state, then any error.
/// </summary>
public abstract class BaseComponent : ComponentBase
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
            builder.OpenComponent<ShowError>(1);
            builder.AddAttribute(2, nameof(ShowError.ErrorMessage), ErrorMessage);
            builder.CloseComponent();
        }
    }
}
