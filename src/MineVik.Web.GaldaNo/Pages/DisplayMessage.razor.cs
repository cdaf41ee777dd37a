/*
 * Shows a scheduled headline and body to users in the local or tokenlite role, inside an empty
 * authenticated layout. The page first renders a loading shell while OnInitializedAsync awaits the
 * cascaded profile task. Once the task resolves, either the message text is copied into fields and
 * the notice box renders, or the user is sent to the root because no message is scheduled. Logout
 * is always shown, while the Next link to the root appears only when the profile says the portal
 * is enabled.
 */
using System.Threading.Tasks;
using MineVik.Api.Models;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Web.GaldaNo.Shared.Layouts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;

namespace MineVik.Web.GaldaNo.Pages
{
    [Authorize(Roles = "local,tokenlite")]
    [Layout(typeof(EmptyAuthLayout))]
    [Route("/display-message")]
    public class DisplayMessage : BaseGaldaNoAuthPage
    {
        [CascadingParameter]
        private Task<MyInfoItem> _myInfoItemTask { get; set; } = default!;

        private MyInfoItem _myInfoItem { get; set; } = default!;

        [Inject]
        private NavigationManager Navigation { get; set; } = default!;

        private string _headline { get; set; } = default!;

        private string _bodyCopy { get; set; } = default!;

        /// <summary>
        /// Starts true so the first render, which can happen while OnInitializedAsync is still
        /// awaiting the profile, draws the loading spinner and does not read _myInfoItem before it
        /// is set.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            base.BuildRenderTree(builder);
            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();
            // The stylesheet link is emitted inside the component output on every render, in both
            // the loading and loaded branches.
            builder.AddMarkupContent(1, "\r\n\r\n<link href=\"assets/shared/css/legacy.css\" rel=\"stylesheet\" type=\"text/css\" media=\"all\">");

            if (_isLoading)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "mediumbg");
                builder.AddMarkupContent(4, "<div class=\"background-container\"></div>\r\n        ");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "sitecontainer");
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "pagecontent");
                builder.OpenComponent<ShowLoading>(9);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // The early return skips building the notice markup during loading. This branch
                // uses sequence numbers 2 to 9 and the loaded branch uses 10 and up, so the two
                // trees never share numbers.
                return;
            }

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mediumbg");
            builder.AddMarkupContent(12, "<div class=\"background-container\"></div>\r\n        ");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "sitecontainer");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "pagecontent");
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "noticebox");
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "formpadding");
            // MarkupString inserts the headline as raw HTML, so tags inside it render as elements,
            // not as visible text.
            builder.AddContent(21, new MarkupString(_headline));
            builder.AddMarkupContent(22, "\r\n\r\n                        ");
            builder.AddContent(23, new MarkupString(_bodyCopy));
            builder.AddMarkupContent(24, "\r\n                        ");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "formbuttons");
            builder.AddMarkupContent(27, "<a href=\"logout\" class=\"button\">Logout</a>");
            if (_myInfoItem.ScheduledMessageItem.IsGaldaNoPortalEnabled)
            {
                builder.AddMarkupContent(28, "<div style=\"float: right\"><a href=\"/\" class=\"bluebutton\">Next</a></div>");
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            _myInfoItem = await _myInfoItemTask;

            // Message text is copied only when the profile flags a scheduled message; otherwise
            // the fields stay unset and the user is redirected.
            if (_myInfoItem.ScheduledMessageItem.HasScheduledMessage)
            {
                _headline = _myInfoItem.ScheduledMessageItem.HeadlineHtml;
                _bodyCopy = _myInfoItem.ScheduledMessageItem.BodyCopyHtml;
            }
            else
            {
                Navigation.NavigateTo("/");
            }
            _isLoading = false;
        }
    }
}
