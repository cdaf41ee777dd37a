/*
 * Channel settings: only whether a personal email address is allowed.
 */
namespace MineVik.Api.Models;

public class ChannelSettingsItem
{
    public bool AllowPersonalEmail { get; set; }
}
