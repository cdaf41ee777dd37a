/*
 * A Blazor page for signed-in users in the "local" role that loads a prize order by the id in its
 * route and collects a shipping address and lens choice for it. OnInitializedAsync checks the id
 * and the order's status, and leaves the page on any failure, on a disallowed order or on one
 * already redeemed. Otherwise it fills _prizeOrderStatusItem, seeds _prizeOrderRedeemSubmission
 * and clears _isLoading. Until then, BuildRenderTree shows only a title and a loading component.
 * The form is built by hand with RenderTreeBuilder and bound to the submission model, and a valid
 * submit patches the order and navigates to a thank-you or error page.
 */
using System.Linq.Expressions;
using MineVik.Api.Models.PrizeOrder;
using MineVik.Components.PageTitle;
using MineVik.Components.Show;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Web.Shared.Data.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.WebUtilities;

namespace MineVik.Web.GaldaNo.Pages.Microsites._2023.SpringSplash;

[Authorize(Roles = "local")]
[Layout(typeof(SpringSplashLayout))]
[Route("/m/2023/spring-splash/order/{prizeOrderId}")]
public partial class OrderForm : BaseGaldaNoAuthPage
{
    #region Parameters
    /// <summary>
    /// Raw text of the {prizeOrderId} route segment; it is only parsed, as a Guid, in
    /// OnInitializedAsync.
    /// </summary>
    [Parameter] public string PrizeOrderId { get; set; }
    #endregion

    #region Properties
    /// <summary>
    /// Starts true and is cleared only after every check passes and the model is seeded. On each
    /// redirect path it stays true, so BuildRenderTree never reaches code that reads
    /// _prizeOrderStatusItem, which is still null then.
    /// </summary>
    private bool _isLoading { get; set; } = true;

    /// <summary>
    /// Status returned by the API; it is null until a successful load and supplies the read-only
    /// details and the dropdown options.
    /// </summary>
    private PrizeOrderStatusItem _prizeOrderStatusItem { get; set; }

    /// <summary>
    /// Created up front because it is the EditForm model; the text inputs and the lens select write
    /// straight into it.
    /// </summary>
    private PrizeOrderRedeemSubmissionInflightTicketRayBan _prizeOrderRedeemSubmission { get; set; } = new();
    #endregion

    #region Dependency Injection
    [Inject] private IPrizeOrderClient PrizeOrderClient { get; set; }

    [Inject] private NavigationManager Navigation { get; set; }
    #endregion

    #region Life Cycle
    protected override async Task OnInitializedAsync()
    {
        // A route value such as "abc" fails the parse and goes to the error page with code POF100
        // without calling the API.
        if (!Guid.TryParse(PrizeOrderId, out var prizeOrderId))
        {
            // AddQueryString URL-encodes the message into a relative "error?m=..." address. The
            // false forceLoad argument navigates inside the app without a full reload.
            Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load order form [POF100]."), false); return;
        }

        var apiResponse = await PrizeOrderClient.GetStatus(prizeOrderId);

        // A null response and an error response are handled alike, with code POF200.
        if (apiResponse == null || apiResponse.IsError)
        {
            Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to load order form [POF200]."), false); return;
        }

        // A disallowed order goes quietly to the site root, with no error message.
        if (!apiResponse.Data.IsAllowed)
        {
            Navigation.NavigateTo("/", false); return;
        }

        // An order already redeemed goes to the thank-you page instead of showing the form a
        // second time.
        if (apiResponse.Data.HasRedeemed)
        {
            Navigation.NavigateTo("/m/2023/spring-splash/order/thankyou", false); return;
        }

        _prizeOrderStatusItem = apiResponse.Data;

        // The id sent on submit is taken from the loaded detail, not from the route string.
        _prizeOrderRedeemSubmission.PrizeOrderId = _prizeOrderStatusItem.PrizeOrderDetail.PrizeOrderId;
        // Single throws unless exactly one item has IsSelected set, so the status must mark one
        // country and one lens type. For example, two selected countries raise
        // InvalidOperationException here, and none does too. These values become the form's
        // defaults.
        _prizeOrderRedeemSubmission.Country = _prizeOrderStatusItem.DropDownCountries.Single(x => x.IsSelected).Value;
        _prizeOrderRedeemSubmission.LensColor = _prizeOrderStatusItem.DropDownListLensTypes.Single(x => x.IsSelected).Value;

        // Set last so the form renders only once the model holds its defaults.
        _isLoading = false;
    }
    #endregion

    #region Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        base.BuildRenderTree(builder);

        // Sequence numbers are fixed literals for each call site so the renderer can match frames
        // between renders; they must not be computed or reused at the same level.
        builder.OpenComponent<DynamicPageTitle>(0);
        builder.CloseComponent();

        // While loading, only the title and the spinner render; the early return skips every read
        // of the status item.
        if (_isLoading)
        {
            builder.OpenComponent<ShowLoading>(1);
            builder.CloseComponent();
            return;
        }

        // With no order detail, the page shows just the title and no form.
        if (_prizeOrderStatusItem.PrizeOrderDetail != null)
        {
            builder.OpenElement(2, "div");
            // Static header markup is added as one frame, so it is never diffed piece by piece.
            builder.AddMarkupContent(3,
                "<section class=\"pt-0\"><div class=\"container\"><div class=\"row justify-content-center pb-6 pt-3\">" +
                "<div class=\"col-12 col-md-7\"><img src=\"/m/ticket/2023/spring-splash/img/rayban_order_header.png\" class=\"mw-100\" alt=\"...\"></div>\n" +
                "<div class=\"col-12 text-center\"><h1><strong>\nCongratulations on being a weekly <br>\n" +
                "Ray-Ban<sup style=\"font-size: 18px; line-height: 0; vertical-align: 6px\">&reg;</sup>\nAviators winner!\n</strong></h1>\n\n" +
                "<p>Please provide the following information in order to receive your prize!</p></div></div></div></section>\n");

            builder.OpenElement(4, "section");
            builder.AddAttribute(5, "class", "f-widget");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "container");

            // EditForm builds an EditContext over the model and calls OnValidSubmit only after
            // validation on submit succeeds.
            builder.OpenComponent<EditForm>(8);
            builder.AddAttribute(9, "class", "c-form");
            builder.AddAttribute(10, "Model", _prizeOrderRedeemSubmission);
            builder.AddAttribute(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleValidSubmit));
            // The EditContext argument is ignored; the lambda returns BuildFormContent as a plain
            // RenderFragment.
            builder.AddAttribute(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();

            // The three closes run in reverse order of opening: the container div, the f-widget
            // section, then the outer div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Builds the form body as a separate fragment, so its sequence numbers start again at 0. The
    /// left column holds the fields, a static carousel sits beside it, and a second column holds
    /// the lens select and the submit button.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Without this validator no data-annotation rules on the model run, so every submit counts
        // as valid and the ValidationMessage components stay empty.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "row");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12 col-lg-8 col-xxl-6 offset-xxl-1");
        builder.AddAttribute(5, "data-aos", "fade-up");

        // The employee number and name are shown only as plain read-only inputs filled from the
        // loaded detail; they are not bound to the submission model.
        AddReadOnlyField(builder, 6,
            "<label class=\"col-12 col-lg-3 pl-0 col-form-label text-lg-end\">\nAA\nNumber:\n</label>\n",
            "EmployeeNumber", _prizeOrderStatusItem.PrizeOrderDetail.EmployeeNumber);

        AddReadOnlyField(builder, 7,
            "<label class=\"col-12 col-lg-3 col-form-label text-lg-end\">Name:</label>\n",
            "FullName", _prizeOrderStatusItem.PrizeOrderDetail.FullName);

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "row mb-2");
        builder.AddMarkupContent(10, "<label for=\"Address1\" class=\"col-12 col-lg-3 col-form-label text-lg-end\">Address:</label>\n");
        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "col-12 col-lg-9");
        // Each call wires the current value, a setter and a field expression for the same
        // property, so typing updates the model and validation finds the right field.
        AddTextInput(builder, 13, "Address1", 255, "form-control text-purple",
            _prizeOrderRedeemSubmission.Address1, value => _prizeOrderRedeemSubmission.Address1 = value,
            () => _prizeOrderRedeemSubmission.Address1);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "row mb-3");
        builder.AddMarkupContent(16, "<label for=\"Address2\" class=\"col-12 col-lg-3 col-form-label text-lg-end\"></label>\n");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "col-12 col-lg-9");
        AddTextInput(builder, 19, "Address2", 255, "form-control text-purple",
            _prizeOrderRedeemSubmission.Address2, value => _prizeOrderRedeemSubmission.Address2 = value,
            () => _prizeOrderRedeemSubmission.Address2);
        // Address2 is marked optional in the markup only; any enforcement depends on the model's
        // annotations.
        builder.AddMarkupContent(20, "\n<span class=\"color-grayblue\">(optional)</span>");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "row mb-3");
        builder.AddMarkupContent(23, "<label for=\"City\" class=\"col-12 col-lg-3 col-form-label text-lg-end\">City:</label>\n");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "col-12 col-lg-3 pe-lg-0");
        AddTextInput(builder, 26, "City", 100, "form-control text-purple",
            _prizeOrderRedeemSubmission.City, value => _prizeOrderRedeemSubmission.City = value,
            () => _prizeOrderRedeemSubmission.City);
        builder.CloseElement();
        builder.AddMarkupContent(27, "\n<label for=\"State\" class=\"col-12 col-lg-1 col-form-label text-lg-end\">State:</label>\n");
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "col-12 col-lg-2 pe-lg-0");
        // maxlength 2 for State and 5 for ZipCode only limit typing in the browser; they are not
        // server-side checks.
        AddTextInput(builder, 30, "State", 2, "form-control text-purple",
            _prizeOrderRedeemSubmission.State, value => _prizeOrderRedeemSubmission.State = value,
            () => _prizeOrderRedeemSubmission.State);
        builder.CloseElement();
        builder.AddMarkupContent(31, "\n<label for=\"ZipCode\" class=\"col-12 col-lg-1point5 col-form-label text-lg-end ps-lg-0 pe-lg-0\">Zip Code:</label>\n");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "col-12 col-lg-1point5 ps-lg-smallgutter");
        AddTextInput(builder, 34, "ZipCode", 5, "form-control form-control-zip text-purple",
            _prizeOrderRedeemSubmission.ZipCode, value => _prizeOrderRedeemSubmission.ZipCode = value,
            () => _prizeOrderRedeemSubmission.ZipCode);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(35, "div");
        builder.AddAttribute(36, "class", "row mb-3");
        builder.AddMarkupContent(37, "<label for=\"PhoneNumber\" class=\"col-12 col-lg-3 col-form-label text-lg-end\">Phone:</label>\n");
        builder.OpenElement(38, "div");
        builder.AddAttribute(39, "class", "col-12 col-lg-3 pe-lg-0");
        AddTextInput(builder, 40, "PhoneNumber", 50, "form-control text-purple",
            _prizeOrderRedeemSubmission.PhoneNumber, value => _prizeOrderRedeemSubmission.PhoneNumber = value,
            () => _prizeOrderRedeemSubmission.PhoneNumber);
        builder.CloseElement();
        builder.CloseElement();

        // Closes the left field column opened at sequence 3; the row opened at 1 stays open for
        // the carousel and lens columns.
        builder.CloseElement();

        // The carousel is static markup driven by browser-side Bootstrap attributes; choosing a
        // slide does not change LensColor.
        builder.AddMarkupContent(41,
            "\n<div class=\"col-12 col-lg-4 pt-4 mb-5 px-0 px-md-3\" data-aos=\"fade-up\" data-aos-delay=\"50\">" +
            "<div id=\"carouselExampleIndicators1\" class=\"carousel slide carousel-fade mx-auto mx-lg-none\" data-bs-ride=\"carousel\" data-bs-interval=\"false\">" +
            "<div class=\"carousel-inner mb-5\">" +
            "<div class=\"carousel-item active\"><img src=\"/m/ticket/2023/spring-splash/img/BlueClassic.jpg\" class=\"d-block w-100\" alt=\"...\"></div>\n" +
            "<div class=\"carousel-item\"><img src=\"/m/ticket/2023/spring-splash/img/VioletClassic.jpg\" class=\"d-block w-100\" alt=\"...\"></div>\n" +
            "<div class=\"carousel-item\"><img src=\"/m/ticket/2023/spring-splash/img/BlackClassic.jpg\" class=\"d-block w-100\" alt=\"...\"></div>\n" +
            "<div class=\"carousel-item\"><img src=\"/m/ticket/2023/spring-splash/img/GreenClassic.jpg\" class=\"d-block w-100\" alt=\"...\"></div>\n" +
            "<div class=\"carousel-item\"><img src=\"/m/ticket/2023/spring-splash/img/BrownClassic.jpg\" class=\"d-block w-100\" alt=\"...\"></div></div>\n" +
            "<button class=\"carousel-control-prev\" type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide=\"prev\"><span class=\"carousel-control-prev-icon\" aria-hidden=\"true\"></span>\n" +
            "<span class=\"visually-hidden\">Previous</span></button>\n" +
            "<button class=\"carousel-control-next\" type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide=\"next\"><span class=\"carousel-control-next-icon\" aria-hidden=\"true\"></span>\n" +
            "<span class=\"visually-hidden\">Next</span></button>\n" +
            "<div class=\"carousel-indicators\" style=\"margin-bottom: -20px;\">" +
            "<button type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide-to=\"0\" class=\"active\" aria-current=\"true\" aria-label=\"Slide 1\"><img class=\"d-block w-100b img-fluid\" src=\"/m/ticket/2023/spring-splash/img/blue-tb.jpg\" alt></button>\n" +
            "<button type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide-to=\"1\" aria-label=\"Slide 2\"><img class=\"d-block w-100 img-fluid\" src=\"/m/ticket/2023/spring-splash/img/violet-tb.jpg\" alt></button>\n" +
            "<button type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide-to=\"2\" aria-label=\"Slide 3\"><img class=\"d-block w-100 img-fluid\" src=\"/m/ticket/2023/spring-splash/img/black-tb.jpg\" alt></button>\n" +
            "<button type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide-to=\"3\" aria-label=\"Slide 4\"><img class=\"d-block w-100 img-fluid\" src=\"/m/ticket/2023/spring-splash/img/green-tb.jpg\" alt></button>\n" +
            "<button type=\"button\" data-bs-target=\"#carouselExampleIndicators1\" data-bs-slide-to=\"4\" aria-label=\"Slide 5\"><img class=\"d-block w-100 img-fluid\" src=\"/m/ticket/2023/spring-splash/img/brown-tb.jpg\" alt></button></div></div></div>\n");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "col-12 col-lg-8 col-xxl-6 offset-xxl-1");
        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "row mb-3 aos-init aos-animate");
        builder.AddAttribute(46, "data-aos", "fade-up");
        builder.AddMarkupContent(47, "<label for=\"LensColor\" class=\"col-12 col-lg-3  col-form-label text-lg-end\">Lens:</label>\n");
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "col-12 col-lg-9 mb-3");

        // The select is bound to LensColor, so it starts on the option marked IsSelected during
        // initialization.
        builder.OpenComponent<InputSelect<string>>(50);
        builder.AddAttribute(51, "id", "DropDownListLensType");
        builder.AddAttribute(52, "class", "form-control text-purple");
        builder.AddAttribute(53, "Value", _prizeOrderRedeemSubmission.LensColor);
        builder.AddAttribute(54, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _prizeOrderRedeemSubmission.LensColor = value));
        builder.AddAttribute(55, "ValueExpression", (Expression<Func<string>>)(() => _prizeOrderRedeemSubmission.LensColor));
        // Every loop pass reuses sequences 0 to 2; this works because each iteration emits the
        // same frame shape.
        builder.AddAttribute(56, "ChildContent", (RenderFragment)(options =>
        {
            foreach (var lensType in _prizeOrderStatusItem.DropDownListLensTypes)
            {
                options.OpenElement(0, "option");
                options.AddAttribute(1, "value", lensType.Value);
                options.AddContent(2, lensType.Text);
                options.CloseElement();
            }
        }));
        builder.CloseComponent();

        // Shows errors for LensColor using the same expression the select uses for
        // ValueExpression.
        builder.OpenComponent<ValidationMessage<string>>(57);
        builder.AddAttribute(58, "For", (Expression<Func<string>>)(() => _prizeOrderRedeemSubmission.LensColor));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();

        // A plain submit button in static markup; it still triggers the EditForm submit because it
        // sits inside the form element.
        builder.AddMarkupContent(59,
            "\n<div class=\"row mb-3 justify-content-center jusity-content-md-start\"><label for=\"inputAdd\" class=\"col-3 d-none d-md-block col-form-label text-end\"></label>\n" +
            "<div class=\"col-sm-12 col-lg-9\"><button ID=\"LinkButtonSubmit\" class=\"btn btn-primary mt-1 mt-md-none\" type=\"submit\" data-bs-ripple-duration=\"0\">\n" +
            "Submit Ray-Ban<sup style=\"font-size: 8px; line-height: 0; vertical-align: 3px\">&reg;</sup>\nOrder\n</button></div></div>");

        // Closes the lens column opened at 42, then the row opened at 1.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Static because it only emits plain elements, with no callbacks bound to the page.
    /// </summary>
    private static void AddReadOnlyField(RenderTreeBuilder builder, int sequence, string labelMarkup, string id, string value)
    {
        // The region gives the helper its own sequence space, so the two calls, at 6 and 7, can
        // both use inner numbers 0 to 12 without clashing.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "row mb-3");
        builder.AddMarkupContent(2, labelMarkup);
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "col-12 col-lg-9");
        builder.OpenElement(5, "input");
        builder.AddAttribute(6, "id", id);
        builder.AddAttribute(7, "class", "form-control customfield ps-0");
        builder.AddAttribute(8, "name", id);
        builder.AddAttribute(9, "type", "text");
        builder.AddAttribute(10, "value", value);
        builder.AddAttribute(11, "readonly", "readonly");
        builder.AddAttribute(12, "disabled", "disabled");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// An instance method because EventCallback.Factory.Create needs this as the receiver, so the
    /// page re-renders after a value change.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string id, int maxLength, string cssClass,
        string value, Action<string> valueChanged, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<InputText>(0);
        builder.AddAttribute(1, "maxlength", maxLength);
        builder.AddAttribute(2, "type", "text");
        builder.AddAttribute(3, "id", id);
        builder.AddAttribute(4, "class", cssClass);
        builder.AddAttribute(5, "Value", value);
        builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        // ValueExpression tells InputText which model field it edits within the EditContext.
        // Passing the same expression to ValidationMessage makes it show errors for that field.
        builder.AddAttribute(7, "ValueExpression", valueExpression);
        builder.CloseComponent();
        builder.OpenComponent<ValidationMessage<string>>(8);
        builder.AddAttribute(9, "For", valueExpression);
        builder.CloseComponent();
        builder.CloseRegion();
    }
    #endregion

    #region Events
    /// <summary>
    /// Runs only after validation passes. It sends the whole submission model, including the id and
    /// the defaults seeded at load.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        var apiResponse = await PrizeOrderClient.PatchPrizeOrderRayBan(_prizeOrderRedeemSubmission);

        // A null response counts as a failure, the same as an error response.
        if (apiResponse != null && !apiResponse.IsError)
        {
            Navigation.NavigateTo("/m/2023/spring-splash/order/thankyou", false); return;
        }

        // On failure the page navigates away with code POF400, so the values entered in the form
        // are not kept.
        Navigation.NavigateTo(QueryHelpers.AddQueryString("error", "m", "Failed to save order form information [POF400]."), false); return;
    }
    #endregion
}
