using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Web.GaldaNo.Shared.Redirects;

namespace MineVik.Web.GaldaNo;

/// <summary>
/// The base of the pages that need a signed-in user: a visitor who is not signed in is sent to sign in.
/// </summary>
public abstract class BaseGaldaNoAuthPage : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<RedirectToLoginIfNotAuth>(0);
        builder.CloseComponent();
    }
}
