/*
 * Renders a branded error page: a fixed error image and heading, followed by the ErrorMessage
 * parameter in its own paragraph.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
#pragma warning disable BL0007

namespace MineVik.Web.GaldaNo.Shared.Show;

/// <summary>
/// The ShowErrorBranded class
/// </summary>
public class ShowErrorBranded: ComponentBase
{
    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    [Parameter]
    public string ErrorMessage { get; set; }

    /// <summary>
    /// Renders the branded error page with the error message.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "container error-page");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "row flex-column align-items-center justify-content-center");
        // The image and heading are static, so they go in as raw markup frames instead of separate
        // element frames.
        builder.AddMarkupContent(4,
            "<div class=\"text-center mt-3\"><img alt=\"Error\" src=\"assets/inflight/images/error.png\"></div>\r\n        ");
        builder.AddMarkupContent(5, "<h1 class=\"text-center mt-4\">Uh oh!</h1>\r\n        ");
        builder.OpenElement(6, "p");
        builder.AddAttribute(7, "class", "text-center mt-4");
        // AddContent adds ErrorMessage as encoded text, so any HTML in it shows literally. A null
        // message leaves the paragraph empty.
        builder.AddContent(8, ErrorMessage);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
