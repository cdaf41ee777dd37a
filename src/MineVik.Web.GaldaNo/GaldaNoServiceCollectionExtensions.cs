/*
 * Registers every service the app resolves, in one extension method that the host calls with its
 * configuration. Plain services are scoped, so each Blazor circuit gets its own instances; the
 * clock is the exception and is shared by all. Each API client is registered as a typed HttpClient
 * through the private helper, which points it at the configured API base address. Two sets of
 * registrations forward to another registration so that several service types resolve to the same
 * object: the auth service's three roles, and the app's own site-user client.
 */
using Blazored.LocalStorage;
using Blazored.Toast;
using Microsoft.AspNetCore.Components.Authorization;
using MineVik.Services.Auth;
using MineVik.Services.Clock;
using MineVik.Services.HttpClients;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Metric;
using MineVik.Services.Storage;
using MineVik.Services.Sync;
using MineVik.Web.GaldaNo.Services.Auth;
using MineVik.Web.GaldaNo.Services.Redirect;
using MineVik.Web.GaldaNo.Services.Support;

namespace MineVik.Web.GaldaNo;

/// <summary>
/// The one place where the app's services are registered; Program.cs and the tests both call it.
/// </summary>
public static class GaldaNoServiceCollectionExtensions
{
    public static IServiceCollection AddGaldaNoServices(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddAuthorizationCore();
        services.AddBlazoredLocalStorage();
        services.AddBlazoredToast();
        services.AddScoped<IUserSessionStorage, UserSessionStorage>();
        services.AddScoped<IUserLocalStorage, UserLocalStorage>();
        services.AddScoped<AuthService>();
        // The three lines below hand out the one scoped AuthService under each of its roles.
        // Registering them as separate types would create separate instances, and a sign-in
        // through IAuthWriteService would then not notify the AuthenticationStateProvider that
        // Blazor's authorization reads.
        services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<AuthService>());
        services.AddScoped<IAuthReadService>(sp => sp.GetRequiredService<AuthService>());
        services.AddScoped<IAuthWriteService>(sp => sp.GetRequiredService<AuthService>());
        services.AddScoped<IRedirectService, RedirectService>();
        services.AddScoped<ISyncService, SyncService>();
        services.AddScoped<IMetricService, MetricService>();
        services.AddScoped<IRewardService, RewardService>();

        // Here ISiteUserClient is the shared interface from MineVik.Services.HttpClients.Abstract,
        // implemented by the app's own SiteUserClient, which adds PutMyInfoV2.
        services.AddApiClient<ISiteUserClient, Services.HttpClients.SiteUserClient>(configuration);
        services.AddApiClient<IAuthLogoutClient, AuthLogoutClient>(configuration);
        services.AddApiClient<IMetricClient, MetricClient>(configuration);
        services.AddApiClient<IPerformanceTierClient, PerformanceTierClient>(configuration);
        services.AddApiClient<IMapClient, MapClient>(configuration);
        services.AddApiClient<ISiteContentClient, SiteContentClient>(configuration);
        services.AddApiClient<IApplicationOrderClient, ApplicationOrderClient>(configuration);
        services.AddApiClient<IGiftCardClient, GiftCardClient>(configuration);
        services.AddApiClient<IEventClient, EventClient>(configuration);
        services.AddScoped<ISupportService, SupportService>();
        services.AddApiClient<ISupportTicketClient, SupportTicketClient>(configuration);
        services.AddApiClient<ISupportSolutionClient, SupportSolutionClient>(configuration);
        // Resolves the app's extended interface by taking the shared client registered above and
        // casting it. The cast succeeds only while that registration keeps SiteUserClient as its
        // implementation; otherwise resolution throws InvalidCastException.
        services.AddTransient<Services.HttpClients.Abstract.ISiteUserClient>(sp => (Services.HttpClients.SiteUserClient)sp.GetRequiredService<ISiteUserClient>());
        services.AddApiClient<IChannelClient, ChannelClient>(configuration);
        services.AddApiClient<IQualificationClient, QualificationClient>(configuration);
        services.AddApiClient<IWebPortalClient, WebPortalClient>(configuration);
        services.AddApiClient<IMeetTheTeamClient, MeetTheTeamClient>(configuration);
        services.AddApiClient<ICommonQuestionClient, CommonQuestionClient>(configuration);
        services.AddApiClient<IRoadShowClient, RoadShowClient>(configuration);
        services.AddApiClient<ISimplyBookMeClient, SimplyBookMeClient>(configuration);
        services.AddApiClient<IReferAFriendClient, ReferAFriendClient>(configuration);
        services.AddApiClient<ILeaderboardClient, LeaderboardClient>(configuration);
        services.AddApiClient<IMobileAppClient, MobileAppClient>(configuration);
        services.AddApiClient<ISiteEventClient, SiteEventClient>(configuration);
        services.AddApiClient<IAccountClient, AccountClient>(configuration);

        services.AddSingleton<IClockService, ClockService>();
        services.AddApiClient<IPrizeClaimUserClient, PrizeClaimUserClient>(configuration);
        services.AddApiClient<IPrizeClaimClient, PrizeClaimClient>(configuration);
        services.AddApiClient<IPromotionOptInClient, PromotionOptInClient>(configuration);
        services.AddApiClient<IPrizeOrderClient, PrizeOrderClient>(configuration);
        return services;
    }

    private static void AddApiClient<TClient, TImplementation>(this IServiceCollection services, IConfiguration configuration)
        where TClient : class
        where TImplementation : class, TClient
    {
        // The lambda runs each time a client is created, so Api:BaseUrl is read at that point. If
        // the key is missing, new Uri(null) throws then, not at startup.
        services.AddHttpClient<TClient, TImplementation>(client => client.BaseAddress = new Uri(configuration["Api:BaseUrl"]!));
    }
}
