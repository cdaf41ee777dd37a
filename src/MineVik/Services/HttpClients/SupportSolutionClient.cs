/*
 * Browses the support knowledge base: folders, a folder's articles, one article by folder and
 * article id, and a text search across articles. Ids are longs written straight into the path, so
 * only the search term needs escaping.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.SupportSolution;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class SupportSolutionClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), ISupportSolutionClient
{
    public Task<ApiResponse<List<SolutionFolderItem>>> GetFolders() => GetAsync<List<SolutionFolderItem>>("api/support/folders");

    public Task<ApiResponse<List<SolutionArticleFromSearchItem>>> GetArticles(long folderId) =>
        GetAsync<List<SolutionArticleFromSearchItem>>($"api/support/folders/{folderId}/articles");

    public Task<ApiResponse<SolutionArticleItem>> GetArticle(long folderId, long articleId) =>
        GetAsync<SolutionArticleItem>($"api/support/folders/{folderId}/articles/{articleId}");

    /// <summary>
    /// The term is escaped into the query string, so "reset password" becomes reset%20password and
    /// an &amp; in it cannot start a new parameter.
    /// </summary>
    public Task<ApiResponse<IEnumerable<SolutionArticleFromSearchItem>>> GetArticlesBySearchTerm(string searchTerm) =>
        GetAsync<IEnumerable<SolutionArticleFromSearchItem>>($"api/support/articles/search?term={Uri.EscapeDataString(searchTerm)}");
}
