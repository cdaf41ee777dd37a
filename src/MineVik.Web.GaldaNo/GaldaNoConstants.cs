/*
 * Holds one shared constant: a 300-millisecond support search delay.
 */
namespace MineVik.Web.GaldaNo;

public static class GaldaNoConstants
{
    public const int SupportSearchDelayMilliseconds = 300;
}
