/*
 * Converts a time to the given zone, treating its value as UTC whatever its Kind.
 */
namespace MineVik.Extensions;

public static class DateTimeExtensions
{
    public static DateTime ConvertFromUtc(this DateTime utcDateTime, TimeZoneInfo timeZoneInfo) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc), timeZoneInfo);
}
