// Stands in for the help desk behind the API: the question form, employees' support questions and the help-centre folders and articles.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public SupportState Support { get; set; } = new();
}

public class SupportState
{
    public List<SupportCategory> QuestionCategories { get; set; } = [];
    public SupportSurvey Survey { get; set; } = new("", []);
    public List<SupportTicket> Tickets { get; set; } = [];
    public List<SupportFolder> Folders { get; set; } = [];
    public List<SupportArticle> Articles { get; set; } = [];
}

public record SupportCategory(string Value, List<SupportChoice> Choices);

public record SupportChoice(string Value);

public record SupportSurvey(string Question, List<SupportRatingOption> RatingOptions);

public record SupportRatingOption(string Value, string IconUrl);

public record SupportFolder(long Id, string Name);

public record SupportArticle(long Id, long FolderId, string Title, string Description);

public record SupportAttachment(string Name, long Size);

public record SupportConversation(string From, string Body, DateTime UtcCreatedAt, List<SupportAttachment> Attachments);

public class SupportTicket
{
    public long Id { get; set; }
    public string EmployeeNumber { get; set; } = "";
    public string Status { get; set; } = "Received";
    public string Category { get; set; } = "";
    public string Description { get; set; } = "";
    public DateTime UtcCreatedAt { get; set; }
    public DateTime UtcUpdatedAt { get; set; }
    public bool IsUnread { get; set; }
    public int? Rating { get; set; }
    public List<SupportAttachment> Attachments { get; set; } = [];
    public List<SupportConversation> Conversations { get; set; } = [];
}
