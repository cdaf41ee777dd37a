using MineVik.Api.Models;
using MineVik.Api.Models.ApplicationOrder;

namespace MineVik.Services.HttpClients.Abstract;

public interface IApplicationOrderClient
{
    Task<ApiResponse<ApplicationOrderFormStatusItem>> GetFormStatus();
}
