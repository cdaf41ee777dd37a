// Profile and qualification: the channels' settings, the qualification quiz with its answer key, the graded results and the training deck.
using System.Text.Json.Serialization;

namespace MineVik.Api.Stub;

public partial class StubState
{
    public ProfileState Profile { get; set; } = new();
}

public class ProfileState
{
    public Dictionary<Channel, ChannelSettings> ChannelSettings { get; set; } = [];
    public List<QuizQuestion> Quiz { get; set; } = [];
    public string CertifiedContent { get; set; } = "";
    public string ScormUrl { get; set; } = "";

    [JsonIgnore]
    public List<QuizResult> QuizResults { get; } = [];
}

public record ChannelSettings(bool AllowPersonalEmail);

public record QuizQuestion(int QuestionId, int QuestionTypeId, string Question, string Answer1, string Answer2, string? Answer3, string? Answer4, int[] CorrectAnswers)
{
    public string? Answer(int n) => n switch { 1 => Answer1, 2 => Answer2, 3 => Answer3, _ => Answer4 };
}

public record MissedQuestion(int QuestionNumber, string QuestionText, IEnumerable<string?> YourAnswers, IEnumerable<string?> CorrectAnswers);

public record QuizResult(string EmployeeNumber, DateTime UtcCreated, bool IsCertified, List<MissedQuestion> MissedQuestions);
