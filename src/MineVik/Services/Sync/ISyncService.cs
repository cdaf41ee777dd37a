namespace MineVik.Services.Sync;

/// <summary>
/// Tells the parts of a circuit to reload data that another part changed.
/// </summary>
public interface ISyncService
{
    event Action RefreshGlobalMessage;

    event Action RefreshMyInfo;

    event Action RefreshPerformanceTierGroupItem;

    void TriggerRefreshGlobalMessage();

    void TriggerRefreshMyInfo();

    void TriggerRefreshPerformanceTierGroupItem();
}
