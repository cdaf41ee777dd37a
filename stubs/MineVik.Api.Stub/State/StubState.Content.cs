// Field sales managers (Meet the team) and the materials-and-tools FAQs.
namespace MineVik.Api.Stub;

public partial class StubState
{
    public TeamAndFaqsData TeamAndFaqs { get; set; } = new();
}

public class TeamAndFaqsData
{
    public List<FieldSalesManager> FieldSalesManagers { get; set; } = [];
    public List<CommonQuestion> CommonQuestions { get; set; } = [];
}

public record FieldSalesManager(string FirstName, string LastName, Channel Channel, string PhotoUrl, string Bio, List<string> Hubs, List<string> States, List<string> EmailAddresses, string EventLink);

public record CommonQuestion(string Text, string Answer);
