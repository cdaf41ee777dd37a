/*
 * Four states with implicit values 0 to 3, so the default value is NotStarted.
 */
namespace MineVik.Web.Shared.Enums;

public enum QualificationStatus
{
    NotStarted,
    InProgress,
    Certified,
    Failed
}
