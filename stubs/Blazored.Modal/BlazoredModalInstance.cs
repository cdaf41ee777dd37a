// Stand-in for Blazored.Modal's BlazoredModalInstance: one open modal, cascaded to the component it shows.
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Blazored.Modal;

public class BlazoredModalInstance : ComponentBase
{
    [Parameter]
    public ModalReference Modal { get; set; } = default!;

    [Parameter]
    public CascadingBlazoredModal? Parent { get; set; }

    public Task CloseAsync(ModalResult result) => Parent!.CloseAsync(Modal, result);

    public Task CancelAsync() => CloseAsync(ModalResult.Cancel());

    public Task CancelAsync<TPayload>(TPayload payload) => CloseAsync(ModalResult.Cancel(payload));

    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender)
        {
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        var options = Modal.Options ?? new ModalOptions();
        // The overlay has no click handler, so a click outside the dialog leaves it open, unlike
        // Blazored.Modal, which cancels the modal on a background click unless its options turn
        // that off.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "blazored-modal-overlay");
        builder.AddAttribute(2, "style", "position:fixed;inset:0;z-index:1050;display:flex;justify-content:center;background:rgba(0,0,0,.5);align-items:"
            + (options.Position == ModalPosition.Middle ? "center" : "flex-start"));
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "blazored-modal");
        builder.AddAttribute(5, "role", "dialog");
        builder.AddAttribute(6, "style", "position:relative;background:#fff;border-radius:8px;padding:1.5rem;margin:2rem;max-width:600px;width:90%");
        if (options.HideCloseButton != true)
        {
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "type", "button");
            builder.AddAttribute(9, "class", "blazored-modal-close btn-close");
            builder.AddAttribute(10, "aria-label", "Close");
            builder.AddAttribute(11, "style", "position:absolute;top:.5rem;right:.5rem");
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CancelAsync()));
            builder.CloseElement();
        }
        builder.OpenComponent<CascadingValue<BlazoredModalInstance>>(13);
        builder.AddAttribute(14, "Value", this);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent(0, Modal.ComponentType);
            foreach (var parameter in Modal.Parameters ?? [])
            {
                content.AddAttribute(1, parameter.Key, parameter.Value);
            }
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }
}
