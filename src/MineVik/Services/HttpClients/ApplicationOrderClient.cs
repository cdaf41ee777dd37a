using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class ApplicationOrderClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IApplicationOrderClient
{
    public Task<ApiResponse<ApplicationOrderFormStatusItem>> GetFormStatus() => GetAsync<ApplicationOrderFormStatusItem>("api/application-order/form-status");
}
