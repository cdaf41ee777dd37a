using MineVik.Api.Models;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISiteUserClient
{
    Task<ApiResponse<MyInfoItem>> GetMyInfo();

    Task<ApiResponse<ProgramStatusItem>> GetProgramStatus();
}
