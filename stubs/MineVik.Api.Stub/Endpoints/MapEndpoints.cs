// The signed-in employee's approvals and earnings (this year's summary, the My Earnings map) and gift-card rewards by month.
namespace MineVik.Api.Stub;

public static class MapEndpoints
{
    public static void MapMapEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/map/current-summary", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            return Api.Ok(new { CurrentTotalApplicationsApproved = StubState.ApprovedThisYear(e).Count, CurrentTotalEarnings = state.Earnings(e) });
        });
        api.MapGet("/map/caldadex", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var now = DateTime.UtcNow;
            var current = new DateTime(now.Year, now.Month, 1);
            var first = e.Applications.Select(a => a.Date).Concat(state.MyEarnings.Promotions.Where(p => p.EmployeeNumber == e.EmployeeNumber).Select(p => p.Date)).DefaultIfEmpty(current).Min();
            object Compensation(DateTime m)
            {
                var (submitted, tiers, promotions, total) = state.MonthEarnings(e, m.Year, m.Month);
                var items = tiers.Select(t => new { Name = $"{t.ApplicationCount} × {t.PerformanceTierTypeName} approval", Amount = t.TierAmount })
                    .Concat(promotions.Select(p => new { p.Name, p.Amount }));
                return new { PaymentYear = m.AddMonths(1).Year, PaymentMonth = m.AddMonths(1).Month, ApplicationsSubmitted = submitted.Count, Total = total, CompensationItems = items };
            }
            var history = new List<object>();
            var lifetime = 0m;
            for (var m = new DateTime(first.Year, first.Month, 1); m <= current; m = m.AddMonths(1))
            {
                var (submitted, _, _, total) = state.MonthEarnings(e, m.Year, m.Month);
                lifetime += total;
                if (m < current.AddMonths(-1) && (total > 0 || submitted.Count > 0)) history.Add(Compensation(m));
            }
            var (cur, curTiers, curPromotions, curTotal) = state.MonthEarnings(e, now.Year, now.Month);
            var approved = cur.Where(a => a.Status == ApplicationStatus.Approved).ToList();
            return Api.Ok(new
            {
                CurrentPeriodYear = now.Year, CurrentPeriodMonth = now.Month,
                CurrentPeriodPaymentYear = current.AddMonths(1).Year, CurrentPeriodPaymentMonth = current.AddMonths(1).Month,
                CurrentPeriodTotal = curTotal,
                CurrentPeriodSubmitted = cur.Count,
                CurrentPeriodSubmittedWeb = cur.Count(a => !state.IsPaper(e, a)),
                CurrentPeriodSubmittedPhonePaperOther = cur.Count(a => state.IsPaper(e, a)),
                CurrentPeriodApproved = approved.Count,
                CurrentPeriodApprovedWeb = approved.Count(a => !state.IsPaper(e, a)),
                CurrentPeriodApprovedPhonePaperOther = approved.Count(a => state.IsPaper(e, a)),
                PendingApplications = e.Applications.Count(a => a.Status == ApplicationStatus.Pending),
                YearToDateApproved = StubState.ApprovedThisYear(e).Count,
                CurrentApplicationTierItems = curTiers,
                CurrentPromotionItems = curPromotions.Select(p => new { PromotionName = p.Name, PromotionAmount = p.Amount }),
                LifeTimeCompensationTotal = lifetime,
                PreviousCompensation = Compensation(current.AddMonths(-1)),
                CompensationHistory = history
            });
        });
        api.MapGet("/gift-cards/summary", (HttpContext ctx, StubState state) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var now = DateTime.UtcNow;
            var rewards = state.MyEarnings.GiftCardRewards.Where(r => r.EmployeeNumber == e.EmployeeNumber).ToList();
            object Month(int year, int month, IEnumerable<EarningsEntry> details) => new
            {
                SummaryYear = year, SummaryMonth = month, SummaryTotal = details.Sum(d => d.Amount), SummaryDetails = details.Select(d => new { d.Name, d.Amount })
            };
            return Api.Ok(new
            {
                GiftHistory = rewards.Where(r => r.Date.Year != now.Year || r.Date.Month != now.Month).GroupBy(r => (r.Date.Year, r.Date.Month))
                    .OrderByDescending(g => g.Key).Select(g => Month(g.Key.Year, g.Key.Month, g)),
                CurrentPeriodDetails = Month(now.Year, now.Month, rewards.Where(r => r.Date.Year == now.Year && r.Date.Month == now.Month)),
                LifeTimeTotal = rewards.Sum(r => r.Amount),
                YtdTotal = rewards.Where(r => r.Date.Year == now.Year).Sum(r => r.Amount)
            });
        });
    }
}
