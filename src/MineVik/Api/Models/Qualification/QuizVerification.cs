/*
 * The graded result of a quiz: whether the user is certified and, for each missed question, the
 * given and correct answers.
 */
namespace MineVik.Api.Models.Qualification;

public class QuizVerification
{
    public bool IsCertified { get; set; }

    public List<MissedQuestion> MissedQuestions { get; set; } = [];
}

public class MissedQuestion
{
    public int QuestionNumber { get; set; }

    public string QuestionText { get; set; }

    public List<string> YourAnswers { get; set; } = [];

    public List<string> CorrectAnswers { get; set; } = [];
}
