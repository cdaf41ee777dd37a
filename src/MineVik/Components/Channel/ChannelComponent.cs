/*
 * Shows its child content only when the cascaded user info names the channel this component was
 * built with; InflightComponent and TicketComponent each fix that name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MineVik.Api.Models;

namespace MineVik.Components.Channel;

/// <summary>
/// Renders its content only for a user of the given channel.
/// </summary>
public abstract class ChannelComponent(string channelName) : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [CascadingParameter]
    private Task<MyInfoItem> _myInfoItemTask { get; set; }

    private bool _isVisible { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        // With no cascaded task the user info is null, so the comparison below fails and the
        // content stays hidden.
        var myInfoItem = _myInfoItemTask == null ? null : await _myInfoItemTask;
        // Exact, case-sensitive string equality, so "InFlight" and "inflight" do not match.
        _isVisible = myInfoItem?.ChannelName == channelName;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isVisible)
        {
            builder.AddContent(0, ChildContent);
        }
    }
}

public class InflightComponent() : ChannelComponent("InFlight");

public class TicketComponent() : ChannelComponent("Ticket");
