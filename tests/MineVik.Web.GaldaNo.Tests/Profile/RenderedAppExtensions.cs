namespace MineVik.Web.GaldaNo.Tests.Profile;

/// <summary>
/// Waits long enough for the in-process stub's answers on a busy machine.
/// </summary>
internal static class RenderedAppExtensions
{
    public static void WaitFor(this IRenderedComponent<App> cut, Action assertion) => cut.WaitForAssertion(assertion, TimeSpan.FromSeconds(15));
}
