/*
 * Static page telling a signed-in user they are no longer eligible for the program. It lists
 * support email addresses by group and offers a logout link. Everything is rendered in
 * BuildRenderTree with no data loading, inside EmptyLayout.
 */
using MineVik.Components.Layouts;
using MineVik.Components.Page;
using MineVik.Services.HttpClients.Abstract;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace MineVik.Web.GaldaNo.Pages
{
    /// <summary>
    /// Allowed for either the "local" or "tokenlite" role, and rendered in EmptyLayout instead of
    /// the default layout.
    /// </summary>
    [Authorize(Roles = "local,tokenlite")]
    [Layout(typeof(EmptyLayout))]
    [Route("/not-eligible")]
    public class NotEligible : BasePage
    {
        [Inject]
        private IMapClient MapClient { get; set; } = null!;

        /// <summary>
        /// Sequence numbers run from 0 to 45 in source order; each call site keeps a unique number
        /// for diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The lambda's parameter is the RenderTreeBuilder that PageTitle hands to its child
            // content, so the title text is written there.
            RenderFragment titleContent = title => title.AddContent(2, "Not Eligible");

            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", titleContent);
            builder.CloseComponent();
            // The legacy stylesheet is linked inside the page markup, so its rules apply only
            // while this page is rendered.
            builder.AddMarkupContent(3, "\r\n\r\n<link href=\"assets/shared/css/legacy.css\" rel=\"stylesheet\" type=\"text/css\" media=\"all\">\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "whitebg");
            builder.AddMarkupContent(6, "<div class=\"background-container\"></div>\r\n    ");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "sitecontainer");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "pagecontent");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "noticebox");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "formpadding");
            builder.AddAttribute(15, "style", "font-size: 20px; font-weight: 700");
            builder.AddMarkupContent(16, "<h1>Oops, we have encountered an unexpected problem.</h1>\r\n                    ");
            builder.AddMarkupContent(17, "<p style=\"font-size: 20px;\">\r\n                        Sorry, you are no longer eligible for the CyviVel® Cash program\r\n                    </p>\r\n                    ");
            builder.AddMarkupContent(18, "<p style=\"font-size: 16px;\">For assistance, please email one of the following addresses:</p>\r\n                    ");

            // One list item per group, each with a mailto link; the MarkupString content renders
            // as raw HTML so the strong tags take effect.
            builder.OpenElement(19, "ul");
            builder.AddAttribute(20, "style", "font-size: 16px;");

            builder.OpenElement(21, "li");
            builder.AddMarkupContent(22, "\r\n                            Flight Attendants: ");
            builder.OpenElement(23, "a");
            builder.AddAttribute(24, "href", "mailto:here");
            builder.AddContent(25, new MarkupString("<strong>here</strong>"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(26, "\r\n                        ");

            builder.OpenElement(27, "li");
            builder.AddMarkupContent(28, "\r\n                            Ticket Agents: ");
            builder.OpenElement(29, "a");
            builder.AddAttribute(30, "href", "mailto:here");
            builder.AddContent(31, new MarkupString("<strong>here</strong>"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(32, "\r\n                        ");

            builder.OpenElement(33, "li");
            builder.AddMarkupContent(34, "\r\n                            Call Centers: ");
            builder.OpenElement(35, "a");
            builder.AddAttribute(36, "href", "mailto:support@mail.example");
            builder.AddContent(37, new MarkupString("support@mail.example"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(38, "\r\n                        ");

            builder.OpenElement(39, "li");
            builder.AddMarkupContent(40, "\r\n                            Clubs: ");
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "href", "mailto:support@mail.example");
            builder.AddContent(43, new MarkupString("support@mail.example"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(44, "\r\n                    ");
            // Relative href, so the logout URL resolves against the document's base address.
            builder.AddMarkupContent(45, "<a ID=\"LinkButtonLogout\" href=\"logout\">Logout</a>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
