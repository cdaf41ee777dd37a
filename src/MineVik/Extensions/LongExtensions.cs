namespace MineVik.Extensions;

public static class LongExtensions
{
    /// <summary>
    /// A byte count in the largest unit that keeps it at or above one, e.g. "20 MB".
    /// </summary>
    public static string BytesToString(this long byteCount)
    {
        string[] units = ["B", "KB", "MB", "GB"];
        double size = byteCount;
        var i = 0;
        for (; size >= 1024 && i < units.Length - 1; i++)
        {
            size /= 1024;
        }
        return $"{Math.Round(size, 1)} {units[i]}";
    }
}
