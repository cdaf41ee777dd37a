/*
 * Unread support ticket count and an event to refresh its indicators.
 */
namespace MineVik.Web.GaldaNo.Services.Support;

public interface ISupportService
{
    event Action RefreshUnreadTicketIndicators;

    Task<int> GetUnreadTicketCount();

    Task TriggerRefreshUnreadTicketIndicatorsAsync();
}
