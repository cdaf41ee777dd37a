using System.Diagnostics;
using Microsoft.AspNetCore.Components;

namespace MineVik.Web.GaldaNo.Tests;

/// <summary>
/// Pages and layouts finish some loads in the background and render again; an event sent to an element of the old render
/// is lost. So the tests' WaitForAssertion also waits until the markup has stopped changing.
/// </summary>
public static class SettledWaitExtensions
{
    private static readonly TimeSpan QuietPeriod = TimeSpan.FromMilliseconds(200);

    public static void WaitForAssertion<TComponent>(this IRenderedComponent<TComponent> renderedComponent, Action assertion, TimeSpan? timeout = null)
        where TComponent : IComponent
    {
        // Restarted on every markup update, so it measures time since the last render.
        var lastUpdate = Stopwatch.StartNew();
        void OnMarkupUpdated(object? sender, EventArgs e) => lastUpdate.Restart();
        renderedComponent.OnMarkupUpdated += OnMarkupUpdated;
        try
        {
            // Called through its class so the call does not resolve back to this extension.
            RenderedComponentWaitForHelperExtensions.WaitForAssertion(renderedComponent, assertion, timeout);
            var settling = Stopwatch.StartNew();
            // Waits for 200 ms without a render, but gives up after 3 s without failing.
            while (lastUpdate.Elapsed < QuietPeriod && settling.Elapsed < TimeSpan.FromSeconds(3))
            {
                Thread.Sleep(20);
            }
        }
        finally
        {
            // Unsubscribed so later renders of the same component no longer touch this stopwatch.
            renderedComponent.OnMarkupUpdated -= OnMarkupUpdated;
        }
    }
}
