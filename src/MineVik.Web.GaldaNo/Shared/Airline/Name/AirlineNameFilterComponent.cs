/*
 * Shows child content only when the cascaded MyInfoItem's airline name equals a given name. Two
 * subclasses fix that name before the base check runs. Visibility is worked out once, in
 * OnInitializedAsync, and nothing else resets _isVisible, so later changes to the name or the item
 * do not change what is shown.
 */
using MineVik.Api.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.Airline.Name;

public class AirlineNameFilterComponent : ComponentBase
{
    [Parameter] 
    public RenderFragment ChildContent { get; set; }
    
    [Parameter]
    public string AirlineName { get; set; }

    [CascadingParameter] 
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    private bool _isVisible { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        var myInfoItem = await _myInfoItemTask;
        // A null item or a null item name compares as "Unknown", so a component whose AirlineName
        // is "Unknown" shows its content when no airline is known. The == comparison is ordinal
        // and case-sensitive.
        _isVisible = (myInfoItem?.AirlineName ?? "Unknown") == this.AirlineName;
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_isVisible)
        {
            __builder.AddContent(0, ChildContent);
        }
    }
}

/// <summary>
/// The BuildRenderTree override only delegates to the base, so the subclass differs from its base
/// only in the name it sets.
/// </summary>
public class AmericanAirlinesComponent : AirlineNameFilterComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    protected override async Task OnInitializedAsync()
    {
        // This must come before the base call, because the base compares against AirlineName. It
        // overwrites any AirlineName passed in as a parameter.
        AirlineName = "American Airlines";
        await base.OnInitializedAsync();
    }
}

public class EnvoyAirlinesComponent : AirlineNameFilterComponent
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }
    
    protected override async Task OnInitializedAsync()
    {
        // Same pattern as the American Airlines subclass: fix the name first, then let the base
        // compute visibility.
        AirlineName = "Envoy Airlines";
        await base.OnInitializedAsync();
    }
}
