/*
 * Renders an order page for applications and pens. On initialization it fetches the order-form
 * status, then builds the UI by hand with RenderTreeBuilder. Based on the status string it shows a
 * tier-not-available notice, an editable order form, or a submitted or closed message. While the
 * form is open, text, select and radio inputs write into ApplicationOrderSubmission, which
 * EditForm validates with data annotations. A valid submit opens a confirmation modal, and only a
 * confirmed submission is posted. The response either feeds server validation errors back into the
 * form or shows a success toast and navigates to the tracking/history page.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;
using MineVik.Components;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.GaldaNo.Shared.Layouts;
using MineVik.Web.GaldaNo.Shared.Modals;
using MineVik.Web.GaldaNo.Shared.Toast;
using Blazored.Toast;
using Blazored.Modal;
using Blazored.Modal.Services;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using System.Linq.Expressions;
using System.Net;

namespace MineVik.Web.GaldaNo.Pages.More
{
    /// <summary>
    /// Only users in the "local" role can reach this route, and the page is rendered inside
    /// MoreLayout.
    /// </summary>
    [Authorize(Roles = "local")]
    [Route("/more/application-order/form")]
    [Layout(typeof(MoreLayout))]
    public class ApplicationOrderForm : BaseGaldaNoAuthPage
    {
        /// <summary>
        /// Source for the State dropdown options, which are emitted in this array order after a
        /// leading blank option.
        /// </summary>
        private static readonly string[] StateCodes =
        {
            "AL", "AK", "AR", "AZ", "CA", "CO", "CT", "DC", "DE", "FL",
            "GA", "HI", "IA", "ID", "IL", "IN", "KS", "KY", "LA", "MA",
            "MD", "ME", "MI", "MN", "MO", "MS", "MT", "NC", "NE", "NH", "NJ",
            "NM", "NV", "NY", "ND", "OH", "OK", "OR", "PA", "RI", "SC",
            "SD", "TN", "TX", "UT", "VT", "VA", "WA", "WI", "WV", "WY"
        };

        /// <summary>
        /// Default input styling for text fields; OrderInputClass below differs only in using
        /// form-control-lg-order and is applied to the phone and zip fields.
        /// </summary>
        private const string StandardInputClass = "form-control form-control-lg text-bold text-18";
        private const string OrderInputClass = "form-control form-control-lg-order text-bold text-18";

        [Inject] NavigationManager Navigation { get; set; } = null!;
        [Inject] IToastService ToastService { get; set; } = null!;

        [Inject] IApplicationOrderClient ApplicationOrderClient { get; set; } = null!;

        /// <summary>
        /// Holds the status returned by GetFormStatus; it stays unset until initialization
        /// succeeds, which is why BuildRenderTree returns early while _isLoading is true.
        /// </summary>
        private ApplicationOrderFormStatusItem _applicationOrderFormStatusItem { get; set; } = null!;

        private ApplicationOrderFormPrefillItem _applicationOrderFormPrefillItem { get; set; } = new ApplicationOrderFormPrefillItem();

        private ApplicationOrderHistoryDetailItem _applicationOrderHistoryDetailItem { get; set; } = new ApplicationOrderHistoryDetailItem();

        private ApplicationOrderHistoryItem _applicationOrderHistoryItem { get; set; } = new ApplicationOrderHistoryItem();

        private ApplicationOrderPlacedResultItem _applicationOrderPlacedResultItem { get; set; } = new ApplicationOrderPlacedResultItem();

        private ApplicationOrderTrackingDetailItem _applicationOrderTrackingDetailItem { get; set; } = new ApplicationOrderTrackingDetailItem();

        /// <summary>
        /// Starts true so the first render shows only the title and a spinner; it is cleared only
        /// after a successful status fetch, so a failed fetch never reaches the form markup.
        /// </summary>
        private bool _isLoading { get; set; } = true;

        /// <summary>
        /// Filled from the status response's Message when the status is "order-not-available-tier"
        /// and shown under the tier image.
        /// </summary>
        private string _orderNotAvailableDueToTierReason { get; set; } = string.Empty;

        /// <summary>
        /// Set around the post call in HandleValidSubmit so BuildOrderFormContent shows a spinner
        /// inside the form while the request is in flight.
        /// </summary>
        private bool _isOrderFormSubmissionLoading { get; set; }

        private string _errorMessage { get; set; } = null!;

        private string _attestationErrorMessage { get; set; } = null!;

        private string _noteRequestFailedErrorMessage { get; set; } = null!;

        private string _updatedMessage { get; set; } = string.Empty;

        private bool _isUpdated { get; set; }

        /// <summary>
        /// Replaced by the instance rendered in the form through the component reference capture in
        /// BuildOrderFormContent; server-side validation errors are pushed through whichever
        /// instance this holds.
        /// </summary>
        private ServerCustomValidation _serverCustomValidation { get; set; } = new ServerCustomValidation();

        private bool _areExpirationDropDownsValid { get; set; } = true;
        private bool _isMyOrderValidationSummaryVisible { get; set; }
        /// <summary>
        /// Default MarkupString has a null Value, so the error paragraph in the form appears only
        /// after a failed submission assigns a message here; the text is rendered as raw markup.
        /// </summary>
        private MarkupString _serverErrorMessage { get; set; }
        private bool _showForm { get; set; } = false;

        [CascadingParameter] Task<MyInfoItem> _myInfoItemTask { get; set; } = null!;

        /// <summary>
        /// Blazored modal service supplied by a cascading value; HandleValidSubmit uses it to open
        /// the confirmation dialog.
        /// </summary>
        [CascadingParameter] public IModalService Modal { get; set; } = null!;

        /// <summary>
        /// EditForm model: the bound inputs and radio handlers write into it, and the same instance
        /// is passed to the confirmation modal and posted to the API.
        /// </summary>
        public ApplicationOrderSubmission ApplicationOrderSubmission { get; set; } = new ApplicationOrderSubmission();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Base page content is emitted first, then the dynamic title, which appears even while
            // loading.
            base.BuildRenderTree(builder);

            builder.OpenComponent<DynamicPageTitle>(0);
            builder.CloseComponent();

            // Returning here keeps the status-dependent code below from reading
            // _applicationOrderFormStatusItem before initialization has assigned it.
            if (_isLoading)
            {
                builder.OpenComponent<ShowLoading>(1);
                builder.CloseComponent();
                return;
            }

            builder.AddMarkupContent(2, "<section class=\"page-title\"><div class=\"container mb-4\"><h2 class=\"sm-title2 mb-4\" style=\"color:#0d6efd\">Application ordering</h2>\r\n            <h1 class=\"fw-bold fs-24px\">Order form</h1></div></section>\r\n    ");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "sm-container");

            // Each known status string renders its own block inside the sm-container div; any
            // other value leaves that container empty, while the script below is still emitted.
            switch (_applicationOrderFormStatusItem.OrderFormStatus)
            {
                case "order-not-available-tier":
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "text-center");
                    builder.OpenElement(7, "img");
                    // The image name is built from the minimum required tier's friendly name, so a
                    // value "abc" yields "not-available-min-abc.png" in the application-order
                    // image folder.
                    builder.AddAttribute(8, "src", "assets/shared/images/application-order/not-available-min-" + _applicationOrderFormStatusItem.MinimumRequiredPerformanceTierTypeFriendlyName + ".png");
                    builder.AddAttribute(9, "class", "mb-5");
                    builder.AddAttribute(10, "width", "344");
                    builder.CloseElement();
                    builder.OpenElement(11, "p");
                    builder.AddAttribute(12, "class", "fs-24px text-purple mb-5");
                    builder.AddContent(13, _orderNotAvailableDueToTierReason);
                    builder.CloseElement();
                    builder.CloseElement();
                    break;

                case "order-period-open":
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "container");
                    builder.OpenComponent<EditForm>(16);
                    builder.AddAttribute(17, "Model", ApplicationOrderSubmission);
                    // Blazor calls HandleValidSubmit only after the DataAnnotationsValidator
                    // inside the form reports no errors.
                    builder.AddAttribute(18, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
                    // The EditContext argument is ignored; the whole form body comes from
                    // BuildOrderFormContent, which is re-invoked whenever the EditForm renders its
                    // child content.
                    builder.AddAttribute(19, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder => BuildOrderFormContent(formBuilder)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    break;

                case "order-submitted":
                    // Submitted and closed states share the same layout, differing only in image
                    // and message text.
                    AddStatusMessage(builder, 20, "you-dont-have-orders-placed.png", "Your order has been submitted. Check tracking/order history to see when it will be delivered.");
                    break;

                case "order-period-closed":
                    AddStatusMessage(builder, 21, "order-closed.png", "The ordering window is closed right now. We will let you know when it is time to order.");
                    break;
            }

            builder.CloseElement();

            builder.OpenElement(22, "script");
            builder.AddAttribute(23, "type", "text/javascript");
            // jQuery handler for the phone input (id txtnumber): on a keydown other than Backspace
            // (8) or Tab (9) it appends a dash once the text is 3 or 7 characters long, so typing
            // 5551234567 produces 555-123-4567. It lets through only Backspace, Tab, Delete (46),
            // top-row digits (48–57) and keypad digits (96–105).
            builder.AddMarkupContent(24, @"
        $(function () {

            $('#txtnumber').keydown(function (e) {
                var key = e.charCode || e.keyCode || 0;
                $text = $(this);
                if (key !== 8 && key !== 9) {
                    if ($text.val().length === 3) {
                        $text.val($text.val() + '-');
                    }
                    if ($text.val().length === 7) {
                        $text.val($text.val() + '-');
                    }

                }

                return (key == 8 || key == 9 || key == 46 || (key >= 48 && key <= 57) || (key >= 96 && key <= 105));
            })
        });

    ");
            builder.CloseElement();
        }

        /// <summary>
        /// Builds the order form body rendered as EditForm child content. It contains the tab menu,
        /// instructions, validators, error output, the bound address and contact fields, the state
        /// select, the quantity and pen radio groups, a tier icon and the submit button.
        /// </summary>
        private void BuildOrderFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row d-flex flex-row-reverse");
            // An empty attribute string gives the tab labels plain span elements, unlike the
            // status pages which left-align them.
            builder.AddMarkupContent(2, BuildTabMenuMarkup(string.Empty));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "col-12 col-md-8 text-18");
            builder.AddMarkupContent(5, "<p>\r\n                                    There is an upcoming offer change, so it’s time to order your applications. We cannot ship your applications to a base or a PO Box.\r\n                                </p>\r\n                                ");
            builder.AddMarkupContent(6, "<p><span class=\"text-danger\"><strong>REVIEW CAREFULLY</strong></span> - Orders will <strong>NOT</strong> be replaced due to an incorrect mailing address.</p>\r\n                                ");
            builder.AddMarkupContent(7, "<p style=\"padding-bottom:25px\">\r\n                                    Need help? <strong><a href=\"support/questions/new\" style=\"text-decoration: underline;color:#0078D2;\">Go to Support</a></strong>\r\n                                    to ask a question.\r\n                                </p>\r\n                                ");

            builder.OpenComponent<DataAnnotationsValidator>(8);
            builder.CloseComponent();

            builder.OpenComponent<ServerCustomValidation>(9);
            // Captures the rendered ServerCustomValidation so HandleValidSubmit can call
            // DisplayErrors on the instance that lives inside this EditForm's context.
            builder.AddComponentReferenceCapture(10, value => _serverCustomValidation = (ServerCustomValidation)value);
            builder.CloseComponent();

            if (_isOrderFormSubmissionLoading)
            {
                builder.OpenComponent<ShowLoading>(11);
                builder.CloseComponent();
            }

            builder.OpenComponent<ValidationSummary>(12);
            builder.CloseComponent();
            // Shown only after a failed submission that could not be mapped to field errors.
            if (_serverErrorMessage.Value is not null)
            {
                builder.AddMarkupContent(88, $"<p class=\"text-danger\">{_serverErrorMessage}</p>");
            }

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-12 p-1");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row");
            // Initials are offered only when the status enables them, with a maxlength of 3;
            // OnInitializedAsync prefills or clears the model value to match.
            if (_applicationOrderFormStatusItem.IsInitialsSubmissionEnabled)
            {
                AddTextField(builder, 17, "col-12 col-sm-3 p-1", "Initials", "Initials", "Initials", true, StandardInputClass, 3,
                    ApplicationOrderSubmission.Initials, value => ApplicationOrderSubmission.Initials = value, () => ApplicationOrderSubmission.Initials);
            }
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "col-12 col-sm-3 p-1");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "form-group position-relative mb-3");
            builder.AddMarkupContent(22, BuildLabelMarkup("Id", "Member ID", false));
            builder.OpenElement(23, "input");
            builder.AddAttribute(24, "class", "form-control form-control-lg my-class text-bold text-18");
            builder.AddAttribute(25, "type", "text");
            builder.AddAttribute(26, "disabled");
            // The member ID is display-only: it comes from the prefill fields, is disabled and is
            // not bound to ApplicationOrderSubmission.
            builder.AddAttribute(27, "value", _applicationOrderFormStatusItem.OrderFormPrefillFields.EmployeeNumber);
            builder.AddAttribute(28, "style", "width: 100%;");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The input id "txtnumber" is what the dash-inserting script in BuildRenderTree
            // selects on, so renaming it detaches that formatting.
            AddTextField(builder, 29, "col-12 col-sm-6 p-1", "txtnumber", "PhoneNumber", "Phone Number", true, OrderInputClass, null,
                ApplicationOrderSubmission.PhoneNumber, value => ApplicationOrderSubmission.PhoneNumber = value, () => ApplicationOrderSubmission.PhoneNumber);
            builder.CloseElement();

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "row");
            AddTextField(builder, 32, "col-12 col-sm-12 p-1", "Address1", "Address1", "Street Address 1", true, StandardInputClass, null,
                ApplicationOrderSubmission.Address1, value => ApplicationOrderSubmission.Address1 = value, () => ApplicationOrderSubmission.Address1);
            builder.CloseElement();

            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "row");
            AddTextField(builder, 35, "col-12 col-sm-12 p-1", "Address2", "Address2", "Street Address 2", false, StandardInputClass, null,
                ApplicationOrderSubmission.Address2, value => ApplicationOrderSubmission.Address2 = value, () => ApplicationOrderSubmission.Address2);
            builder.CloseElement();

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "row");
            AddTextField(builder, 38, "col-4 p-1", "City", "City", "City", true, StandardInputClass, null,
                ApplicationOrderSubmission.City, value => ApplicationOrderSubmission.City = value, () => ApplicationOrderSubmission.City);

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "col-4 p-1");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "form-group position-relative mb-3");
            builder.AddMarkupContent(43, BuildLabelMarkup("State", "State", true));
            // InputSelect needs Value, ValueChanged and ValueExpression together: the first two
            // give two-way binding and the expression lets the EditContext tie validation messages
            // to the State property.
            builder.OpenComponent<InputSelect<string>>(44);
            builder.AddAttribute(45, "id", "DropDownListStates");
            builder.AddAttribute(46, "class", "form-select form-select-lg text-bold text-18");
            builder.AddAttribute(47, "style", "width: 100%;");
            builder.AddAttribute(48, "Value", ApplicationOrderSubmission.State);
            builder.AddAttribute(49, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ApplicationOrderSubmission.State = value));
            builder.AddAttribute(50, "ValueExpression", (Expression<Func<string>>)(() => ApplicationOrderSubmission.State));
            builder.AddAttribute(51, "ChildContent", (RenderFragment)(optionsBuilder =>
            {
                // The empty first option lets the select show no state until the user picks one,
                // mapping that choice to an empty value.
                optionsBuilder.AddMarkupContent(0, "<option value></option>");
                foreach (var stateCode in StateCodes)
                {
                    optionsBuilder.AddMarkupContent(1, $"<option value=\"{stateCode}\">{stateCode}</option>");
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // maxlength is passed as the string "5" here, while Initials passes the int 3;
            // AddTextField accepts either because the attribute value is typed as object.
            AddTextField(builder, 52, "col-4 p-1", "ZipCode", "ZipCode", "Zip Code", true, OrderInputClass, "5",
                ApplicationOrderSubmission.ZipCode, value => ApplicationOrderSubmission.ZipCode = value, () => ApplicationOrderSubmission.ZipCode);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "row");

            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "col-12 col-lg-4 text-18");
            builder.AddAttribute(57, "style", "padding-bottom:10px");
            builder.AddMarkupContent(58, "<p>Application quantity (Select one)<span class=\"required-field\">*</span></p>");
            builder.OpenElement(59, "div");
            builder.AddAttribute(60, "class", "form-check form-check-inline");
            // Plain radio inputs are not tracked by the EditContext, so selection flows only
            // through HandleRadioAnswerChanged, which parses the value string into
            // ApplicationQuantity; the checked state is recomputed from the model on each render.
            AddRadioInput(builder, 61, "applicationQuantity", "app250", "250", ApplicationOrderSubmission.ApplicationQuantity == 250, HandleRadioAnswerChanged);
            builder.AddMarkupContent(62, "<label class=\"form-check-label\" for=\"app250\">250</label>");
            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "form-check form-check-inline");
            AddRadioInput(builder, 65, "applicationQuantity", "app500", "500", ApplicationOrderSubmission.ApplicationQuantity == 500, HandleRadioAnswerChanged);
            builder.AddMarkupContent(66, "<label class=\"form-check-label\" for=\"app500\">500</label>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "col-12 col-lg-4 text-18");
            builder.AddAttribute(69, "style", "padding-bottom:10px");
            builder.AddMarkupContent(70, "<p>Pens<span class=\"required-field\">*</span></p>");
            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "form-check form-check-inline");
            // Pen choice values are the strings "true" and "false" so
            // HandleRadioAnswerChangedPensOrdered can bool.Parse them; "No" is checked whenever
            // ArePensOrdered is false.
            AddRadioInput(builder, 73, "penOrders", "appyes", "true", ApplicationOrderSubmission.ArePensOrdered, HandleRadioAnswerChangedPensOrdered);
            builder.AddMarkupContent(74, "<label class=\"form-check-label\" for=\"appyes\">Yes</label>");
            builder.CloseElement();
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "form-check form-check-inline");
            AddRadioInput(builder, 77, "penOrders", "appno", "false", !ApplicationOrderSubmission.ArePensOrdered, HandleRadioAnswerChangedPensOrdered);
            builder.AddMarkupContent(78, "<label class=\"form-check-label\" for=\"appno\">No</label>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "row");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "col-12");
            builder.OpenElement(83, "span");
            builder.AddAttribute(84, "class", "tier-image");
            // Only the exact friendly name "diamond-aviator" gets the diamond icon; every other
            // tier, including an empty name, gets the platinum icon.
            if (_applicationOrderFormStatusItem.OrderFormPerformanceTierTypeFriendlyName == "diamond-aviator")
            {
                builder.AddMarkupContent(85, "<img src=\"assets/shared/images/application-order/dia-order-icon.png\" class=\"mb-5\" width=\"150\">");
            }
            else
            {
                builder.AddMarkupContent(86, "<img src=\"assets/shared/images/application-order/plat-order-icon.png\" class=\"mb-5\" width=\"150\">");
            }
            builder.CloseElement();
            builder.AddMarkupContent(87, "<button class=\"btn btn-blue-arrow font-italic mb-3 submit-button-order\" type=\"submit\">\r\n                                        SUBMIT ORDER\r\n                                        <span class=\"icon\"><svg viewBox=\"0 0 39 10\" fill=\"none\"><path d=\"M39 5.00515L30.6457 0V10L39 5.00515Z\" fill=\"white\"></path>\r\n                                                <path d=\"M31.4106 4.87127H0\" stroke=\"white\" stroke-width=\"2.8\" stroke-miterlimit=\"10\"></path></svg></span></button>");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders one labelled InputText bound to a model property. The value, change callback and
        /// expression must all point at the same property so binding and field-level validation
        /// line up. The region makes the inner sequence numbers local, so each call site needs only
        /// one outer sequence number.
        /// </summary>
        private void AddTextField(RenderTreeBuilder builder, int sequence, string columnClass, string inputId, string labelFor, string labelText, bool isRequired,
            string inputClass, object? maxLength, string? value, Action<string?> valueChanged, Expression<Func<string?>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", columnClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "form-group position-relative mb-3");
            builder.AddMarkupContent(4, BuildLabelMarkup(labelFor, labelText, isRequired));
            builder.OpenComponent<InputText>(5);
            builder.AddAttribute(6, "type", "text");
            builder.AddAttribute(7, "id", inputId);
            builder.AddAttribute(8, "class", inputClass);
            builder.AddAttribute(9, "style", "width: 100%;");
            // A null maxLength omits the attribute entirely, leaving the field unlimited on the
            // client side.
            if (maxLength is not null)
            {
                builder.AddAttribute(10, "maxlength", maxLength);
            }
            builder.AddAttribute(11, "Value", value);
            builder.AddAttribute(12, "ValueChanged", EventCallback.Factory.Create<string?>(this, valueChanged));
            builder.AddAttribute(13, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a raw radio input, again inside a region so repeated calls can reuse sequence
        /// numbers 0–7. Checked state is driven by isChecked on every render, and changes go only
        /// through the supplied handler.
        /// </summary>
        private void AddRadioInput(RenderTreeBuilder builder, int sequence, string name, string id, string value, bool isChecked, Func<ChangeEventArgs, Task> onChange)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "class", "form-check-input");
            builder.AddAttribute(2, "type", "radio");
            builder.AddAttribute(3, "name", name);
            builder.AddAttribute(4, "id", id);
            builder.AddAttribute(5, "value", value);
            builder.AddAttribute(6, "checked", isChecked);
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, onChange));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the tab menu, a status image and a centered message as raw markup. The image name
        /// and message are concatenated without encoding, so callers pass fixed strings.
        /// </summary>
        private static void AddStatusMessage(RenderTreeBuilder builder, int sequence, string imageName, string message)
        {
            builder.OpenRegion(sequence);
            builder.AddMarkupContent(0, "<div class=\"row d-flex flex-row-reverse\">" + BuildTabMenuMarkup(" style=\"text-align:left !important;\"") + "</div>");
            builder.AddMarkupContent(1, "<div class=\"container\" style=\"margin-left:150px\"><img src=\"assets/shared/images/application-order/" + imageName + "\" class=\"mb-5\" width=\"300\"></div>");
            builder.AddMarkupContent(2, "<div class=\"col-12 col-md-8 text-18\" style=\"text-align:center\"><p>" + message + "</p></div>");
            builder.CloseRegion();
        }

        /// <summary>
        /// spanAttributes is inserted directly after "&lt;span", so a non-empty value must start
        /// with a space, as the left-align style passed by AddStatusMessage does.
        /// </summary>
        private static string BuildTabMenuMarkup(string spanAttributes)
        {
            return "<div class=\"col-12 col-md-4\"><div class=\"align-items-start\"><div class=\"nav me-3 justify-content-center training-menu-call w-100\" id=\"v-pills-tab\" role=\"tablist\"><div class=\"mb-0 row training-tab-menu-call-list justify-content-center\">"
                + "<div style=\"border-top:0px;\" class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/application-order/form\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span" + spanAttributes + ">Order form</span></strong></a></div>\r\n\r\n"
                + "<div class=\"training-tab-item-call col-4 col-lg-12\"><a href=\"more/application-order/tracking-history\" class=\"nav-link\"><strong class=\"training-tab-item-text\"><span" + spanAttributes + ">Tracking/Order history</span></strong></a></div>"
                + "</div></div></div></div>";
        }

        /// <summary>
        /// Required fields get a red asterisk span after the label text; optional ones get nothing
        /// appended.
        /// </summary>
        private static string BuildLabelMarkup(string labelFor, string labelText, bool isRequired)
        {
            var requiredMarker = isRequired ? "<span class=\"required-field\">*</span>" : string.Empty;
            return $"<label for=\"{labelFor}\" class=\"form-label support-floating-label text-dark fs-9px fs-md-14px lh-12_0px lh-md-19px\">{labelText}{requiredMarker}</label>";
        }

        /// <summary>
        /// Loads the form status once. On a null or error response it navigates to the error route
        /// with the message in an encoded "m" query parameter and returns with _isLoading still
        /// true, so the page never renders the form. On success it clears the loading flag and, for
        /// an open ordering period, prepares the submission defaults.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            var getFormStatusResponse = await ApplicationOrderClient.GetFormStatus();
            if (getFormStatusResponse is not null && !getFormStatusResponse.IsError)
            {
                _applicationOrderFormStatusItem = getFormStatusResponse.Data;
                if (_applicationOrderFormStatusItem.OrderFormStatus == "order-not-available-tier")
                {
                    _orderNotAvailableDueToTierReason = getFormStatusResponse.Message;
                }

            }
            else
            {
                Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load order form [AOF100]."));
                return;
            }
            _isLoading = false;

            _applicationOrderFormStatusItem = getFormStatusResponse.Data;
            if (_applicationOrderFormStatusItem.OrderFormStatus == "order-not-available-tier")
            {
                _orderNotAvailableDueToTierReason = getFormStatusResponse.Message;
            }

            // Defaults are applied only when the form will actually be shown.
            if (_applicationOrderFormStatusItem.OrderFormStatus == "order-period-open")
            {

                // Keeps the model consistent with the form: when initials are disabled the field
                // is not rendered, so the value is set to null rather than carrying a prefill the
                // user cannot see.
                if (_applicationOrderFormStatusItem.IsInitialsSubmissionEnabled)
                {
                    ApplicationOrderSubmission.Initials = _applicationOrderFormStatusItem.OrderFormPrefillFields.Initials;
                }
                else
                {
                    ApplicationOrderSubmission.Initials = null;
                }

                // Starting at 250 makes the 250 radio button render as checked, since its checked
                // state is computed from ApplicationQuantity.
                ApplicationOrderSubmission.ApplicationQuantity = 250; // default check for 250 


            }

        }

        /// <summary>
        /// Runs after client-side validation passes. It asks for confirmation in a modal built from
        /// the submission and status item, and does nothing further unless the user confirms. A
        /// confirmed order is posted; the result is either mapped into form errors or reported with
        /// a toast followed by navigation to the tracking/history page.
        /// </summary>
        private async Task HandleValidSubmit()
        {

            var parameters = new ModalParameters();
            parameters.Add("ApplicationOrderSubmission", ApplicationOrderSubmission);
            parameters.Add("ApplicationOrderFormStatusItem", _applicationOrderFormStatusItem);
            // Hiding the close button leaves the modal's own controls as the only way to produce a
            // result.
            var options = new ModalOptions { HideCloseButton = true, Position = ModalPosition.Middle };

            var confirmpage = Modal.Show<ConfirmApplicationOrderModal>(parameters, options);
            var result = await confirmpage.Result;



            if (result.Confirmed)
            {

                _isOrderFormSubmissionLoading = true;

                // Forces a render so the spinner appears before the awaited post call.
                StateHasChanged();

                var postResponse = await ApplicationOrderClient.PostApplicationOrder(ApplicationOrderSubmission);

                if (postResponse.IsError)
                {
                    // Field-level errors are used only for a 400 whose body parses as validation
                    // problem details; any other failure falls back to the generic server error
                    // message.
                    if (postResponse.StatusCode == HttpStatusCode.BadRequest
                        && ApplicationOrderClient.TryParseErrorResponse(postResponse.RawResponse, out ValidationProblemDetailsItem? validationProblemDetails))
                    {
                        // True only for a single error keyed by an empty string, i.e. a
                        // model-level error: errors {"": [...]} yields true, while {"ZipCode":
                        // [...]} or two entries yield false.
                        _isMyOrderValidationSummaryVisible = validationProblemDetails.Errors.Count() == 1
                            && validationProblemDetails.Errors.Single().Key == string.Empty;

                        _serverCustomValidation.DisplayErrors(validationProblemDetails);
                    }
                    else
                    {
                        _serverErrorMessage = (MarkupString)"Failed to submit the order form.";
                    }
                }
                else
                {
                    // On success the parsed response is assumed present, and its Message is what
                    // the success toast displays.
                    _updatedMessage = postResponse.ParsedResponse!.Message;
                    _isUpdated = true;

                    var parametersToast = new ToastParameters();
                    parametersToast.Add("Message", _updatedMessage);
                    ToastService.ShowToast<SupportSuccessToast>(parametersToast);

                    Navigation.NavigateTo("more/application-order/tracking-history");
                }

                // Reset on both paths so the spinner disappears once the outcome is shown.
                _isOrderFormSubmissionLoading = false;

                StateHasChanged();

            }


        }

        /// <summary>
        /// Converts the selected radio value, "250" or "500", to an int and stores it as
        /// ApplicationQuantity, then writes the raw and stored values to the console.
        /// </summary>
        protected async Task HandleRadioAnswerChanged(ChangeEventArgs e)
        {

            int value = int.Parse(e.Value.ToString());
            ApplicationOrderSubmission.ApplicationQuantity = value;

            Console.WriteLine(e.Value);
            Console.WriteLine(ApplicationOrderSubmission.ApplicationQuantity);

        }

        /// <summary>
        /// Converts the selected pen radio value, "true" or "false", to a bool and stores it as
        /// ArePensOrdered, then writes both values to the console.
        /// </summary>
        protected async Task HandleRadioAnswerChangedPensOrdered(ChangeEventArgs e)
        {
            
            bool value = bool.Parse(e.Value.ToString());
            ApplicationOrderSubmission.ArePensOrdered = value;

            Console.WriteLine(e.Value);
            Console.WriteLine(ApplicationOrderSubmission.ArePensOrdered);

        }
    }

}
