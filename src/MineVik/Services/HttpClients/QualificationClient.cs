/*
 * Fetches the qualification quiz and posts answers for verification, returning the server's
 * QuizVerification in an ApiResponse.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Qualification;
using MineVik.Services.HttpClients.Abstract;
using MineVik.Services.Storage;

namespace MineVik.Services.HttpClients;

public class QualificationClient(HttpClient httpClient, IUserSessionStorage userSessionStorage) : BaseHttpClient(httpClient, userSessionStorage), IQualificationClient
{
    public Task<ApiResponse<QuizItem>> GetQuiz() => GetAsync<QuizItem>("api/qualification/quiz");

    /// <summary>
    /// The dictionary of int keys to lists of ints is passed unchanged as the POST body.
    /// </summary>
    public Task<ApiResponse<QuizVerification>> PostQuizAnswers(Dictionary<int, List<int>> quizAnswers) =>
        SendAsync<QuizVerification>(HttpMethod.Post, "api/qualification/quiz-answers", quizAnswers);
}
