// Stand-in for Blazored.Modal's CascadingBlazoredModal: cascades the modal service and shows the open modals in an overlay.
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Blazored.Modal;

public class CascadingBlazoredModal : ComponentBase, IModalService
{
    private readonly List<ModalReference> _modals = [];

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    public IModalReference Show<TComponent>(ModalParameters parameters, ModalOptions options) where TComponent : IComponent
    {
        var modal = new ModalReference(typeof(TComponent), parameters, options);
        _modals.Add(modal);
        InvokeAsync(StateHasChanged);
        return modal;
    }

    internal Task CloseAsync(ModalReference modal, ModalResult result)
    {
        _modals.Remove(modal);
        modal.Close(result);
        return InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<IModalService>>(0);
        builder.AddAttribute(1, "Value", this);
        builder.AddAttribute(2, "IsFixed", true);
        builder.AddAttribute(3, "ChildContent", ChildContent);
        builder.CloseComponent();
        foreach (var modal in _modals)
        {
            builder.OpenComponent<BlazoredModalInstance>(4);
            builder.SetKey(modal);
            builder.AddAttribute(5, nameof(BlazoredModalInstance.Modal), modal);
            builder.AddAttribute(6, nameof(BlazoredModalInstance.Parent), this);
            builder.CloseComponent();
        }
    }
}
