using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Services.Support;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MineVik.Web.GaldaNo.Shared.Support;

/// <summary>
/// The SupportTicketNav class
/// </summary>
public class SupportTicketNav :ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Gets or sets the class
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    private bool _hasUnreadSupportTickets { get; set; }

    [Inject]
    private ISupportService SupportService { get; set; }

    [Inject]
    private ISupportTicketClient SupportTicketClient { get; set; }

    protected override async Task OnInitializedAsync()
    {
        RefreshUnreadTicketIndicators();
        SupportService.RefreshUnreadTicketIndicators += RefreshUnreadTicketIndicators;
    }

    private void RefreshUnreadTicketIndicators()
    {
        _ = InvokeAsync(async () =>
        {
            var unreadTicketCount = await SupportService.GetUnreadTicketCount();
            _hasUnreadSupportTickets = unreadTicketCount > 0;
            StateHasChanged();
        });
    }

    /// <summary>
    /// Renders the links to ask a question and to list the user's questions.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row " + Class);

        builder.AddMarkupContent(2,
            "<div class=\"col-6 pe-2\"><a href=\"support/questions/new\">" +
            "<div class=\"row g-0 p-2 p-md-3 p-lg-4 bg-blue-4\">" +
            "<div class=\"col-4 pe-3 pe-lg-4\"><img src=\"/assets/shared/images/support-icons/submit-a-ticket-icon.png\" class=\"support-ticket-nav-icon\"></div>\r\n" +
            "                <div class=\"col-8 d-flex align-items-center\"><h4 class=\"text-white fw-bold fs-16px fs-md-26px\">Ask a question</h4></div>" +
            "</div></a></div>\r\n    ");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-6 ps-2");
        builder.OpenElement(5, "a");
        builder.AddAttribute(6, "href", "support/questions");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "row g-0 p-2 p-md-3 p-lg-4 bg-purple");

        builder.AddMarkupContent(9,
            "<div class=\"col-4 pe-3 pe-lg-4\"><img src=\"/assets/shared/images/support-icons/my-tickets.png\" class=\"support-ticket-nav-icon\"></div>\r\n                ");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "col-8 d-flex align-items-center");
        builder.OpenElement(12, "h4");
        builder.AddAttribute(13, "class", "text-white fw-bold fs-16px fs-md-26px");
        builder.AddMarkupContent(14, "\r\n                        My questions \r\n");

        // red dot for unread tickets
        if (_hasUnreadSupportTickets)
        {
            builder.AddMarkupContent(15,
                "<sup><svg class=\"align-baseline\" width=\"10\" height=\"10\" viewBox=\"0 0 4 4\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\">" +
                "<circle cx=\"2\" cy=\"2\" r=\"2\" fill=\"#E91616\"></circle></svg></sup>");
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <inheritdoc cref="IAsyncDisposable"/>
    public async ValueTask DisposeAsync()
    {
        SupportService.RefreshUnreadTicketIndicators -= RefreshUnreadTicketIndicators;
    }
}
