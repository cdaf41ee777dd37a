/*
 * Fetches the quiz and posts answers keyed by question id, getting back the grading.
 */
using MineVik.Api.Models;
using MineVik.Api.Models.Qualification;

namespace MineVik.Services.HttpClients.Abstract;

public interface IQualificationClient
{
    Task<ApiResponse<QuizItem>> GetQuiz();

    Task<ApiResponse<QuizVerification>> PostQuizAnswers(Dictionary<int, List<int>> quizAnswers);
}
