/*
 * Help article calls: list folders, list a folder's articles, read one article by folder and
 * article id, and search articles by term.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SupportSolution;

namespace MineVik.Services.HttpClients.Abstract;

public interface ISupportSolutionClient
{
    Task<ApiResponse<List<SolutionFolderItem>>> GetFolders();

    Task<ApiResponse<List<SolutionArticleFromSearchItem>>> GetArticles(long folderId);

    Task<ApiResponse<SolutionArticleItem>> GetArticle(long folderId, long articleId);

    Task<ApiResponse<IEnumerable<SolutionArticleFromSearchItem>>> GetArticlesBySearchTerm(string searchTerm);
}
