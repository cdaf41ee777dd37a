/*
 * Covers registration. An unregistered employee opening the profile is sent to the register page,
 * and a valid submit marks them registered and lands on the qualification start. A server-side
 * phone error keeps them unregistered. A registration made elsewhere turns the submit into a
 * form-level error. Every test checks the stub's registration flag.
 */
namespace MineVik.Web.GaldaNo.Tests.Profile;

public class RegisterTests : GaldaNoTestContext
{
    [Fact]
    public async Task UnregisteredUser_IsSentToRegister_Registers_AndLandsOnQualificationStatus()
    {
        await SignInAsync("100002");
        var cut = RenderApp("/my-profile");
        // The redirect lands before the form renders, so the test waits for the route first and
        // then for the email field.
        cut.WaitForAssertion(() => Assert.EndsWith("/register", CurrentUri));
        cut.WaitForAssertion(() => cut.Find("#EmailAddress"));

        cut.Find("#EmailAddress").Change("maya@example.org");
        cut.Find("#ConfirmEmailAddress").Change("maya@example.org");
        cut.Find("#PhoneNumber").Change("312-555-0199");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Get qualified", cut.Markup));
        Assert.EndsWith("/qualification/start", CurrentUri);
        var employee = StubState.FindEmployee("100002")!;
        Assert.Equal((true, "maya@example.org", "312-555-0199"), (employee.IsRegistered, employee.EmailAddress, employee.PhoneNumber));
    }

    [Fact]
    public async Task Register_ShowsTheServersValidationError_AndStaysUnregistered()
    {
        await SignInAsync("100002");
        var cut = RenderApp("/register");
        cut.WaitForAssertion(() => cut.Find("#PhoneNumber"));

        // Only the phone is filled in, and it passes the client format check. The stub rejects it,
        // so the error appears beside the phone field and the employee stays unregistered.
        cut.Find("#PhoneNumber").Change("012-555-0199");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("Enter a valid US cellphone number.", cut.Find("#PhoneNumber + .validation-message").TextContent));
        Assert.False(StubState.FindEmployee("100002")!.IsRegistered);
    }

    [Fact]
    public async Task Register_AfterRegisteringInAnotherTab_SaysSo()
    {
        await SignInAsync("100002");
        var cut = RenderApp("/register");
        cut.WaitForAssertion(() => cut.Find("#PhoneNumber"));
        // The flag is set after the form has loaded, so the page still offers registration. The
        // submit then returns a summary error, and the route stays on the register page.
        StubState.FindEmployee("100002")!.IsRegistered = true;

        cut.Find("#EmailAddress").Change("maya@example.org");
        cut.Find("#ConfirmEmailAddress").Change("maya@example.org");
        cut.Find("#PhoneNumber").Change("312-555-0199");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("You are already registered.", cut.Find(".validation-errors").TextContent.Trim()));
        Assert.EndsWith("/register", CurrentUri);
    }
}
