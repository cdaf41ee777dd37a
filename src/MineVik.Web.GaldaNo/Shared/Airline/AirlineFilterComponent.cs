/*
 * Two wrapper components show their child content only for one kind of airline, based on the
 * IsMainline flag of the MyInfoItem cascaded as a task. Each one awaits the task once while
 * initializing and keeps the result in a private flag. It renders its children only when that flag
 * is set. A null item leaves the flag false, so neither component shows anything.
 */
using MineVik.Api.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.Airline;

public class MainlineFilterComponent : ComponentBase
{
    [Parameter] 
    public RenderFragment ChildContent { get; set; }

    [CascadingParameter] 
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    private bool _isVisible { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        var myInfoItem = await _myInfoItemTask;
        // A null item skips the assignment, and _isVisible keeps its default of false.
        if (myInfoItem is not null)
        {
            _isVisible = myInfoItem.IsMainline;
        }
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_isVisible)
        {
            __builder.AddContent(0, ChildContent);
        }
    }
}

public class RegionalFilterComponent : ComponentBase
{
    [Parameter] 
    public RenderFragment ChildContent { get; set; }

    [CascadingParameter] 
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    private bool _isVisible { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        var myInfoItem = await _myInfoItemTask;
        if (myInfoItem is not null)
        {
            // This is the reverse of the mainline test, so for a non-null item exactly one of the
            // two components shows its content.
            _isVisible = !myInfoItem.IsMainline;
        }
    }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_isVisible)
        {
            __builder.AddContent(0, ChildContent);
        }
    }
}
