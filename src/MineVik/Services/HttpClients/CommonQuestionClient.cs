/*
 * Fetches the materials and tools questions with a GET through the inherited GetAsync, typed as a
 * sequence of question items.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.CMS;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class CommonQuestionClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ICommonQuestionClient
{
    public Task<ApiResponse<IEnumerable<CommonQuestionItem>>> GetMaterialsAndToolsFAQs() => GetAsync<IEnumerable<CommonQuestionItem>>("api/common-questions/materials-and-tools");
}
