/*
 * Holds a user's program standing: registration, eligibility and leave flags, plus a qualification
 * status paired with the content that goes with it.
 */
using MineVik.Web.Shared.Enums;

namespace MineVik.Api.Models;

public class ProgramStatusItem
{
    public bool IsRegistered { get; set; }

    public bool IsEligible { get; set; }

    public bool IsOnLeave { get; set; }

    public DetailedQualificationStatusItem DetailedQualificationStatus { get; set; }
}

public class DetailedQualificationStatusItem
{
    public QualificationStatus Status { get; set; }

    public string Content { get; set; }
}
