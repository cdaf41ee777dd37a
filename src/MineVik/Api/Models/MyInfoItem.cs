/*
 * The user's profile from the API: identity, hub, airline and channel, contact details, the submit
 * button's text and colors, and any scheduled message.
 */
namespace MineVik.Api.Models;

public class MyInfoItem
{
    public string EmployeeNumber { get; set; }

    public string FirstName { get; set; }

    public string LastName { get; set; }

    public string HubName { get; set; }

    public string AirlineName { get; set; }

    public bool IsMainline { get; set; }

    public string ChannelName { get; set; }

    public string EmailAddress { get; set; }

    public string PhoneNumber { get; set; }

    public bool SMS { get; set; }

    public string SubmitButtonColor { get; set; }

    public string SubmitButtonTextColor { get; set; }

    public string SubmitButtonText { get; set; }

    public ScheduledMessageItem ScheduledMessageItem { get; set; } = new();
}

public class ScheduledMessageItem
{
    public bool HasScheduledMessage { get; set; }

    public string HeadlineHtml { get; set; }

    public string BodyCopyHtml { get; set; }

    /// <summary>
    /// RedirectService sends the user to /display-message only when a message is scheduled and this
    /// is false.
    /// </summary>
    public bool IsGaldaNoPortalEnabled { get; set; }
}
