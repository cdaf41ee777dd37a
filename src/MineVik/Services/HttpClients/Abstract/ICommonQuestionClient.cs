/*
 * Fetches the frequently asked questions for the materials and tools section.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.CMS;

namespace MineVik.Services.HttpClients.Abstract;

public interface ICommonQuestionClient
{
    Task<ApiResponse<IEnumerable<CommonQuestionItem>>> GetMaterialsAndToolsFAQs();
}
