/*
 * Fixed lists of allowed roles, global message types and support ticket statuses, plus a map from
 * accepted upload MIME types to file extensions.
 */
namespace MineVik.Web.Shared.Helpers;

public static class ConstantsLite
{
    public static class Roles
    {
        public static readonly string[] ValidRoles = ["local", "tokenlite"];
    }

    public static class GlobalMessageTypes
    {
        public static readonly string[] ValidTypes = ["banner", "countdown"];
    }

    public static class SupportTicketStatuses
    {
        public static readonly List<string> ValidStatuses = ["Received", "In Progress", "Closed"];
    }

    /// <summary>
    /// image/jpeg maps to two extensions, so each value is an array; lookups by key are
    /// case-sensitive.
    /// </summary>
    public static readonly Dictionary<string, string[]> SupportFileUploadMimeTypeToFileExtension = new()
    {
        ["image/png"] = [".png"],
        ["image/jpeg"] = [".jpg", ".jpeg"],
        ["application/pdf"] = [".pdf"]
    };
}
