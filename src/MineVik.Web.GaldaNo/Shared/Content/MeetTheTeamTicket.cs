/*
 * Loads field sales managers from IMeetTheTeamClient and renders a card for each, with the
 * matching managers first. Each card lists the manager's hub states and offers two links: a
 * scheduling link carrying the manager's first email address, and a contact-support link. A
 * per-instance wrapper id ties the cards to JavaScript expandables. These are set up once after a
 * later render and torn down on disposal. A failed load sets an error message on the base and
 * shows no cards.
 */
using System.Net;
using MineVik.Api.Models.MeetTheTeam;
using MineVik.Components;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace MineVik.Web.GaldaNo.Shared.Content;

public class MeetTheTeamTicket : BaseComponent, IAsyncDisposable
{
    /// <summary>
    /// Stays null until a successful load, so the render shows only base content while loading or
    /// after an error.
    /// </summary>
    private IEnumerable<FieldSalesManagerItem> _fieldSalesManagerItems { get; set; }
    /// <summary>
    /// Guards initializeExpandables so it runs once per instance.
    /// </summary>
    private bool _hasExpandablesInitialized { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        // The unique wrapper id lets the expandable scripts target this instance's markup alone.
        __builder.AddAttribute(1, "id", _id);
        base.BuildRenderTree(__builder);
        if (_fieldSalesManagerItems != null)
        {
            // The field holds a deferred sorted query, so Count and ElementAt each enumerate and
            // sort it again.
            for (var i = 0; i < _fieldSalesManagerItems.Count(); i++)
            {
                var item = _fieldSalesManagerItems.ElementAt(i);
                __builder.OpenElement(2, "div");
                // Matching managers get the is-match class for highlighting.
                __builder.AddAttribute(3, "class", "team-wrapper " + (item.IsMatch ? "is-match" : string.Empty) + " mb-2");
                __builder.OpenElement(4, "div");
                __builder.AddAttribute(5, "class", "team-top-wrapper");
                __builder.OpenElement(6, "div");
                __builder.AddAttribute(7, "class", "row");
                __builder.OpenElement(8, "div");
                __builder.AddAttribute(9, "class", "col-lg-7");
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "team_left_info");
                __builder.OpenElement(12, "div");
                __builder.AddAttribute(13, "class", "d-flex avater-info align-items-center");
                __builder.OpenElement(14, "div");
                __builder.AddAttribute(15, "class", "avater text-center me-4");
                __builder.OpenElement(16, "img");
                __builder.AddAttribute(17, "src", item.PhotoUrl);
                __builder.AddAttribute(18, "alt");
                // The line break inside the class value is whitespace to HTML, so the img gets two
                // classes.
                __builder.AddAttribute(19, "class", "d-block\r\n                                        rounded-circle");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(20, "\r\n                                    ");
                __builder.OpenElement(21, "div");
                __builder.AddAttribute(22, "class", "right_avater");
                __builder.OpenElement(23, "h4");
                __builder.AddContent(24, item.FullName);
                __builder.CloseElement();
                __builder.AddMarkupContent(25, "\r\n                                        ");
                __builder.OpenElement(26, "span");
                // Added as plain content, so this text is HTML-encoded.
                __builder.AddContent(27, "States: ");
                __builder.OpenElement(28, "strong");
                // The hub states are shown as a comma-separated list.
                __builder.AddContent(29, string.Join(", ", item.HubStates));
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(30, "\r\n                                ");
                // The toggle button has no handler of its own; the behaviour set up by
                // initializeExpandables on the wrapper drives it.
                __builder.OpenElement(31, "button");
                __builder.AddAttribute(32, "class", "team-btn-toggle mt-2");
                __builder.AddContent(33, "Meet ");
                __builder.AddContent(34, item.FirstName);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(35, "\r\n                        ");
                __builder.OpenElement(36, "div");
                __builder.AddAttribute(37, "class", "col-lg-5 d-flex align-items-center mt-3 mt-lg-0");
                __builder.OpenElement(38, "div");
                __builder.AddAttribute(39, "class", "team_left_info text-end w-100");
                __builder.OpenElement(40, "a");
                // Only the first email address is used, URL-encoded so that characters such as "@"
                // become "%40". With no addresses, UrlEncode gets null and returns null, and the
                // href ends with an empty femEmailAddress value.
                __builder.AddAttribute(41, "href", "vrs?femEmailAddress=" + WebUtility.UrlEncode(item.EmailAddresses.FirstOrDefault()));
                __builder.AddAttribute(42, "class", "btn btn-blue-arrow font-italic mb-3");
                __builder.AddMarkupContent(43, "\r\n                                    SCHEDULE \r\n                                    ");
                __builder.AddMarkupContent(44,
                    "<span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path>\r\n                                            <path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span>");
                __builder.CloseElement();
                __builder.AddMarkupContent(45, "\r\n                                ");
                // A fixed link to the new support question page, shared by every card and inserted
                // as raw markup.
                __builder.AddMarkupContent(46,
                    "<a href=\"support/questions/new\" class=\"btn btn-green-arrow font-italic\">\r\n                                    CONTACT Support\r\n                                    <span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path>\r\n                                            <path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span></a>");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.AddMarkupContent(47, "\r\n                ");
                __builder.OpenElement(48, "div");
                __builder.AddAttribute(49, "class", "team-body");
                __builder.AddMarkupContent(50, "<h2 class=\"text-lg text-blue-3 pt-3\">Hi!</h2>\r\n                    ");
                __builder.OpenElement(51, "p");
                // The bio is cast to MarkupString, so its HTML is rendered rather than encoded.
                __builder.AddContent(52, (MarkupString)item.Bio);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
        }

        __builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // IsLoading is cleared right after the call returns, on both success and failure.
        var response = await Client.GetFieldSalesManagers();
        IsLoading = false;
        // A null response fails the property pattern too, and falls through to the error message.
        if (response is { IsError: false })
        {
            // Stable ordering puts matches first while keeping the original order inside each
            // group.
            _fieldSalesManagerItems = response.Data.OrderByDescending(x => x.IsMatch).AsEnumerable();
        }
        else
        {
            ErrorMessage = "Unable to load team.";
        }
    }
    
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs on the first render after the initial one, once only. When the load awaited, the
        // cards are in the DOM by then. An error or empty result still triggers it.
        if (!firstRender && !_hasExpandablesInitialized)
        {
            await JsRuntime.InvokeVoidAsync("initializeExpandables", _id);
            _hasExpandablesInitialized = true;
        }
    }
    
    public async ValueTask DisposeAsync()
    {
        // Passes the same id used at setup, so only this instance's expandables are disposed.
        await JsRuntime.InvokeVoidAsync("disposeExpandables", _id);
    }
    
    [Inject] private IJSRuntime JsRuntime { get; set; }
    
    [Inject] private IMeetTheTeamClient Client { get; set; }
    
    /// <summary>
    /// Each instance gets its own id from a new Guid, such as MeetTheTeamTicket_ followed by that
    /// Guid.
    /// </summary>
    private readonly string _id = $"{nameof(MeetTheTeamTicket)}_{Guid.NewGuid()}";

}
