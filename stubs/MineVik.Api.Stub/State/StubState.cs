// In-memory state of the stand-in API, loaded from stub-data.json: employees, sign-in tokens, metrics.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MineVik.Api.Stub;

public partial class StubState
{
    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter() } };

    public List<Employee> Employees { get; set; } = [];

    [JsonIgnore]
    public Dictionary<string, (string EmployeeNumber, DateTime UtcExpiration)> Tokens { get; } = [];

    [JsonIgnore]
    public List<Metric> Metrics { get; } = [];

    public static StubState Load() =>
        JsonSerializer.Deserialize<StubState>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stub-data.json")), JsonOptions)!;

    public static Employee CurrentEmployee(HttpContext ctx) => (Employee)ctx.Items["Employee"]!;

    public Employee? FindEmployee(string? employeeNumber) => Employees.FirstOrDefault(e => e.EmployeeNumber == employeeNumber?.Trim());

    public string IssueToken(Employee employee, out DateTime utcExpiration)
    {
        var token = Guid.NewGuid().ToString("N");
        utcExpiration = DateTime.UtcNow.AddHours(8);
        lock (this) Tokens[token] = (employee.EmployeeNumber, utcExpiration);
        return token;
    }

    public void RemoveToken(string? token)
    {
        lock (this) if (token is not null) Tokens.Remove(token);
    }

    public static string? BearerToken(HttpContext ctx) =>
        ctx.Request.Headers.Authorization.ToString() is var h && h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h[7..].Trim() : null;

    public Employee? Authenticate(string? token)
    {
        lock (this)
            return token is not null && Tokens.TryGetValue(token, out var t) && t.UtcExpiration > DateTime.UtcNow ? FindEmployee(t.EmployeeNumber) : null;
    }
}

public enum Channel { InFlight, Ticket }

public enum QualificationStatus { NotStarted, InProgress, Certified, Failed }

public enum ApplicationStatus { Approved, Pending, Declined }

public class Employee
{
    public string EmployeeNumber { get; set; } = "";
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string HubName { get; set; } = "";
    public string AirlineName { get; set; } = "";
    public bool IsMainline { get; set; }
    public Channel ChannelName { get; set; }
    public string EmailAddress { get; set; } = "";
    public string PhoneNumber { get; set; } = "";
    public bool SMS { get; set; }
    public string SubmitButtonColor { get; set; } = "";
    public string SubmitButtonTextColor { get; set; } = "";
    public string SubmitButtonText { get; set; } = "";
    public ScheduledMessageItem ScheduledMessageItem { get; set; } = new();
    public bool IsRegistered { get; set; }
    public bool IsEligible { get; set; }
    public bool IsOnLeave { get; set; }
    public QualificationStatus QualificationStatus { get; set; }
    public string QualificationContent { get; set; } = "";
    public List<Application> Applications { get; set; } = [];
}

public class ScheduledMessageItem
{
    public bool HasScheduledMessage { get; set; }
    public string HeadlineHtml { get; set; } = "";
    public string BodyCopyHtml { get; set; } = "";
    public bool IsGaldaNoPortalEnabled { get; set; }
}

public record Application(DateTime Date, ApplicationStatus Status);

public record Metric(Guid Id, string EmployeeNumber, DateTime UtcCreated, string? Source, string? Screen, string? Subscreen, string? Action, string? Notes, string? Target, string? ActionMetric, string? ApplicationVersion);
