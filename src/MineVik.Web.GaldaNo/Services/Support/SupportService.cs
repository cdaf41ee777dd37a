using MineVik.Services.HttpClients.Abstract;

namespace MineVik.Web.GaldaNo.Services.Support;

/// <summary>
/// Counts the user's unread support questions and tells the unread indicators to refresh.
/// </summary>
public class SupportService(ISupportTicketClient supportTicketClient) : ISupportService
{
    public event Action RefreshUnreadTicketIndicators;

    public async Task<int> GetUnreadTicketCount()
    {
        var response = await supportTicketClient.GetSupportTicketListAsync();
        return response.IsError ? 0 : response.Data.Count(x => x.IsUnread);
    }

    public Task TriggerRefreshUnreadTicketIndicatorsAsync()
    {
        RefreshUnreadTicketIndicators?.Invoke();
        return Task.CompletedTask;
    }
}
