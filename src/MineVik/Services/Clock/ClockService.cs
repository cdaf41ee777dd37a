namespace MineVik.Services.Clock;

/// <summary>
/// The system clock.
/// </summary>
public class ClockService : IClockService
{
    public DateTime Now => DateTime.Now;
}
