/*
 * Supplies the current time to checks such as PrizeEntryItem's start and expiry tests.
 */
namespace MineVik.Services.Clock;

public interface IClockService
{
    DateTime Now { get; }
}
