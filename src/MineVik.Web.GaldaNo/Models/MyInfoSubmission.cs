/*
 * Validation models for the profile form, in three levels. The base checks only the phone number.
 * The next adds an email format check and a matching confirmation, and the last also makes both
 * email fields required.
 */
using System.ComponentModel.DataAnnotations;

namespace MineVik.Web.GaldaNo.Models;

/// <summary>
/// The profile form: the cellphone must be a phone number; an email, when given, must match its confirmation.
/// </summary>
public class MyInfoSubmission
{
    /// <summary>
    /// Virtual so the subclasses can override it with their own validation attributes.
    /// </summary>
    public virtual string EmailAddress { get; set; }

    public virtual string ConfirmEmailAddress { get; set; }

    /// <summary>
    /// Accepts 555-555-5555, (555) 555-5555 and 5555555555.
    /// </summary>
    [Required(ErrorMessage = "Enter your cellphone number.")]
    [RegularExpression(@"^\(?\d{3}\)?[-. ]?\d{3}[-. ]?\d{4}$", ErrorMessage = "Enter your cellphone number as 555-555-5555.")]
    public string PhoneNumber { get; set; }

    public bool SMS { get; set; }
}

public class MyInfoInflightTicketSubmission : MyInfoSubmission
{
    /// <summary>
    /// A null email passes both checks here when the confirmation is null too.
    /// </summary>
    [EmailAddress(ErrorMessage = "Enter a valid email address.")]
    public override string EmailAddress { get; set; }

    [Compare(nameof(EmailAddress), ErrorMessage = "The email addresses do not match.")]
    public override string ConfirmEmailAddress { get; set; }
}

public class MyInfoInflightTicketSubmissionRequireEmail : MyInfoInflightTicketSubmission
{
    [Required(ErrorMessage = "Enter your preferred email.")]
    [EmailAddress(ErrorMessage = "Enter a valid email address.")]
    public override string EmailAddress { get; set; }

    [Required(ErrorMessage = "Confirm your preferred email.")]
    [Compare(nameof(EmailAddress), ErrorMessage = "The email addresses do not match.")]
    public override string ConfirmEmailAddress { get; set; }
}
