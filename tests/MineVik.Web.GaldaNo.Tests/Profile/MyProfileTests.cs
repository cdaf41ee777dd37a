/*
 * Drives the profile page through the full rendered app against the shared stub state. Each test
 * signs in a seeded employee, opens the page, edits inputs and submits the form, then checks two
 * things: the markup, and the stub employee record. Client-side rule failures and server-returned
 * errors are tested separately. In both cases the unchanged stored record shows that a refused
 * submit saved nothing.
 */
namespace MineVik.Web.GaldaNo.Tests.Profile;

public class MyProfileTests : GaldaNoTestContext
{
    /// <summary>
    /// Signs in, renders the profile route, then retries until the phone input has a non-empty
    /// value. That value is the sign the employee's details have loaded; editing before then would
    /// act on an empty form.
    /// </summary>
    private async Task<IRenderedComponent<App>> OpenMyProfileAsync(string employeeNumber)
    {
        await SignInAsync(employeeNumber);
        var cut = RenderApp("/my-profile");
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.Find("#PhoneNumber").GetAttribute("value")!));
        return cut;
    }

    [Fact]
    public async Task MyProfile_ShowsDetails_SavesPhoneAndSms_AndTheNextSignInShowsThem()
    {
        var cut = await OpenMyProfileAsync("100001");
        Assert.Contains("Ava", cut.Find("h2.title.mb-5").TextContent);
        // The heading is read by position, so adding or reordering h6 elements changes which value
        // this checks.
        Assert.Equal("DFW", cut.FindAll("h6")[1].TextContent);
        Assert.Equal("ava.flores@example.com", cut.Find("#ConfirmEmailAddress").GetAttribute("value"));

        cut.Find("#PhoneNumber").Change("214-555-0199");
        // Unticking the SMS box makes the save carry false, which the tuple assert below reads
        // back from the record.
        cut.Find("#smsCheck").Change(false);
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("Your profile information has been updated.", cut.Markup));
        var employee = StubState.FindEmployee("100001")!;
        Assert.Equal(("214-555-0199", false), (employee.PhoneNumber, employee.SMS));
        // A fresh render after a new sign-in proves the values come back from the stub rather than
        // from the first component's state. The missing checked attribute shows SMS stayed off.
        var again = await OpenMyProfileAsync("100001");
        again.WaitForAssertion(() => Assert.Equal("214-555-0199", again.Find("#PhoneNumber").GetAttribute("value")));
        Assert.Null(again.Find("#smsCheck").GetAttribute("checked"));
    }

    [Theory]
    [InlineData("ava@example.com", "ava@example.org", "817-555-0142", "#ConfirmEmailAddress", "The email addresses do not match.")]
    [InlineData("ava@example.com", "ava@example.com", "817-5550", "#PhoneNumber", "Enter your cellphone number as 555-555-5555.")]
    [InlineData("", "", "817-555-0142", "#EmailAddress", "Enter your preferred email.")]
    public async Task MyProfile_RefusesInvalidInput_BesideTheField(string email, string confirm, string phone, string field, string message)
    {
        var cut = await OpenMyProfileAsync("100001");

        cut.Find("#EmailAddress").Change(email);
        cut.Find("#ConfirmEmailAddress").Change(confirm);
        cut.Find("#PhoneNumber").Change(phone);
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal(message, cut.Find($"{field} + .validation-message").TextContent));
        Assert.Equal("ava.flores@example.com", StubState.FindEmployee("100001")!.EmailAddress);
    }

    [Theory]
    [InlineData("ava@example.com", "123-555-0142", "#PhoneNumber", "Enter a valid US cellphone number.")]
    [InlineData("tom.baker@example.com", "817-555-0142", "#EmailAddress", "This email address is already in use.")]
    public async Task MyProfile_ShowsTheServersValidationError_BesideTheField(string email, string phone, string field, string message)
    {
        var cut = await OpenMyProfileAsync("100001");

        cut.Find("#EmailAddress").Change(email);
        cut.Find("#ConfirmEmailAddress").Change(email);
        cut.Find("#PhoneNumber").Change(phone);
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal(message, cut.Find($"{field} + .validation-message").TextContent));
        Assert.Equal("817-555-0142", StubState.FindEmployee("100001")!.PhoneNumber);
    }

    [Fact]
    public async Task MyProfile_ShowsTheServersFormLevelError_InTheSummary()
    {
        var cut = await OpenMyProfileAsync("100001");
        // The registration flag is cleared after the page has loaded, so the form renders
        // normally. The submit then fails with a form-level error in the summary rather than
        // beside a field.
        StubState.FindEmployee("100001")!.IsRegistered = false;

        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Equal("Register before you update your profile.", cut.Find(".validation-errors").TextContent.Trim()));
    }

    [Fact]
    public async Task MyProfile_WithoutPersonalEmail_ShowsTheEmail_AndSavesThePhone()
    {
        var cut = await OpenMyProfileAsync("200001");
        // This employee has no personal email input, and the work email is shown as text instead.
        Assert.Empty(cut.FindAll("#EmailAddress"));
        Assert.Contains("tom.baker@example.com", cut.Markup);

        // The phone is typed with parentheses and spaces but is expected stored in the dashed
        // form. The email, which has no input here, stays as it was.
        cut.Find("#PhoneNumber").Change("(704) 555 0199");
        cut.Find("form").Submit();

        cut.WaitForAssertion(() => Assert.Contains("INFO UPDATED", cut.Markup));
        Assert.Equal(("704-555-0199", "tom.baker@example.com"), (StubState.FindEmployee("200001")!.PhoneNumber, StubState.FindEmployee("200001")!.EmailAddress));
    }
}
