// Channel settings, registration (once), the profile update (once registered) and the qualification quiz (graded against the answer key).
namespace MineVik.Api.Stub;

public static class ProfileEndpoints
{
    public record MyInfoSubmission(string? EmailAddress, string? PhoneNumber, bool SMS);

    public static void MapProfileEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/channel/settings", (HttpContext ctx, StubState state) => Api.Ok(state.Profile.ChannelSettings[StubState.CurrentEmployee(ctx).ChannelName]));
        api.MapPost("/site-user/registration", (HttpContext ctx, StubState state, MyInfoSubmission s) =>
            Save(ctx, state, s, e => e.IsRegistered = true, "Welcome to CyviVel Cash! You are registered.", e => e.IsRegistered ? "You are already registered." : null));
        api.MapPut("/site-user/my-info", (HttpContext ctx, StubState state, MyInfoSubmission s) =>
            Save(ctx, state, s, _ => { }, "Your profile information has been updated.", e => e.IsRegistered ? null : "Register before you update your profile."));
        api.MapGet("/qualification/quiz", (StubState state) => Api.Ok(new
        {
            Questions = state.Profile.Quiz.Select(q => new { q.QuestionId, q.QuestionTypeId, q.Question, q.Answer1, q.Answer2, q.Answer3, q.Answer4 })
        }));
        api.MapPost("/qualification/quiz-answers", (HttpContext ctx, StubState state, Dictionary<int, int[]> answers) =>
        {
            var e = StubState.CurrentEmployee(ctx);
            var missed = state.Profile.Quiz
                .Select((q, i) => (q, i, given: answers.GetValueOrDefault(q.QuestionId) ?? []))
                .Where(x => !x.given.Order().SequenceEqual(x.q.CorrectAnswers.Order()))
                .Select(x => new MissedQuestion(x.i + 1, x.q.Question, x.given.Select(x.q.Answer), x.q.CorrectAnswers.Select(x.q.Answer)))
                .ToList();
            var result = new QuizResult(e.EmployeeNumber, DateTime.UtcNow, missed.Count == 0, missed);
            lock (state)
            {
                state.Profile.QuizResults.Add(result);
                if (result.IsCertified)
                {
                    e.QualificationStatus = QualificationStatus.Certified;
                    e.QualificationContent = state.Profile.CertifiedContent;
                }
            }
            return Api.Ok(new { result.IsCertified, result.MissedQuestions });
        });
    }

    private static IResult Save(HttpContext ctx, StubState state, MyInfoSubmission s, Action<Employee> update, string message, Func<Employee, string?> refusal)
    {
        var e = StubState.CurrentEmployee(ctx);
        var allowPersonalEmail = state.Profile.ChannelSettings[e.ChannelName].AllowPersonalEmail;
        var digits = new string((s.PhoneNumber ?? "").Where(char.IsDigit).ToArray());
        var errors = new Dictionary<string, string[]>();
        if (digits.Length != 10 || digits[0] is '0' or '1') errors["PhoneNumber"] = ["Enter a valid US cellphone number."];
        lock (state)
        {
            if (refusal(e) is { } reason) errors[""] = [reason];
            if (allowPersonalEmail && string.IsNullOrWhiteSpace(s.EmailAddress)) errors["EmailAddress"] = ["Enter your preferred email."];
            else if (allowPersonalEmail && state.Employees.Any(x => x != e && x.EmailAddress.Equals(s.EmailAddress!.Trim(), StringComparison.OrdinalIgnoreCase)))
                errors["EmailAddress"] = ["This email address is already in use."];
            if (errors.Count > 0) return Results.ValidationProblem(errors);
            if (allowPersonalEmail) e.EmailAddress = s.EmailAddress!.Trim();
            e.PhoneNumber = $"{digits[..3]}-{digits[3..6]}-{digits[6..]}";
            e.SMS = s.SMS;
            update(e);
        }
        return Api.Ok(new { e.EmployeeNumber, e.FirstName, e.LastName, e.HubName, e.ChannelName, e.EmailAddress, e.PhoneNumber, e.SMS }, message);
    }
}
