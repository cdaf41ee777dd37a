/*
 * The order form's state from the API: its status, whether navigation and initials entry are
 * enabled, two tier names, and the employee number and initials to prefill.
 */
namespace MineVik.Api.Models.ApplicationOrder;

public class ApplicationOrderFormStatusItem
{
    public string OrderFormStatus { get; set; }

    public bool IsOrderFormNavigationEnabled { get; set; }

    public string MinimumRequiredPerformanceTierTypeFriendlyName { get; set; }

    public string OrderFormPerformanceTierTypeFriendlyName { get; set; }

    public bool IsInitialsSubmissionEnabled { get; set; }

    public ApplicationOrderFormPrefillItem OrderFormPrefillFields { get; set; } = new();
}

public class ApplicationOrderFormPrefillItem
{
    public string EmployeeNumber { get; set; }

    public string Initials { get; set; }
}
