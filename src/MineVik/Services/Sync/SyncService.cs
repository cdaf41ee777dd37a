/*
 * Raises one of three events to ask subscribers to reload. With no subscribers, ?. makes a trigger
 * do nothing, and handlers run synchronously in subscription order.
 */
namespace MineVik.Services.Sync;

public class SyncService : ISyncService
{
    public event Action RefreshGlobalMessage;

    public event Action RefreshMyInfo;

    public event Action RefreshPerformanceTierGroupItem;

    public void TriggerRefreshGlobalMessage() => RefreshGlobalMessage?.Invoke();

    public void TriggerRefreshMyInfo() => RefreshMyInfo?.Invoke();

    public void TriggerRefreshPerformanceTierGroupItem() => RefreshPerformanceTierGroupItem?.Invoke();
}
