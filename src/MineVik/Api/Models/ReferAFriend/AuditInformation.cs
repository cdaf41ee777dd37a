/*
 * A message from a referral post, flagged as an error or not.
 */
namespace MineVik.Api.Models.ReferAFriend;

public class AuditInformation
{
    public bool IsError { get; set; }

    public string DisplayMessage { get; set; }
}
