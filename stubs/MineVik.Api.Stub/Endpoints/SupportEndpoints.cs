// The signed-in employee's support questions (ask, list, read, reply, rate) and the help centre's folders and articles.
using System.Net;

namespace MineVik.Api.Stub;

public static class SupportEndpoints
{
    public static void MapSupportEndpoints(this RouteGroupBuilder api)
    {
        api.MapGet("/support/tickets/form-fields", (StubState state) => Api.Ok(new { state.Support.QuestionCategories }));

        api.MapGet("/support/tickets", (HttpContext ctx, StubState state) =>
        {
            var number = StubState.CurrentEmployee(ctx).EmployeeNumber;
            lock (state)
                return Api.Ok(state.Support.Tickets.Where(t => t.EmployeeNumber == number).OrderByDescending(t => t.UtcUpdatedAt).Select(t => new
                {
                    t.Id, t.IsUnread, t.Status, DescriptionText = t.Description, t.UtcUpdatedAt, ResponseActions = Actions(t), SurveyQuestion = Survey(state, t)
                }).ToList());
        });

        api.MapGet("/support/tickets/{id:long}", (long id, HttpContext ctx, StubState state) =>
        {
            lock (state)
            {
                if (Find(ctx, state, id) is not { } t) return Api.Error("Question not found.", 404);
                t.IsUnread = false;
                return Api.Ok(new
                {
                    t.Id, t.Status, t.Category, t.UtcCreatedAt, t.UtcUpdatedAt, Description = Html(t.Description), t.Attachments,
                    Conversations = t.Conversations.Select(c => c with { Body = Html(c.Body) }), ResponseActions = Actions(t), SurveyQuestion = Survey(state, t)
                });
            }
        });

        api.MapPost("/support/tickets", async (HttpContext ctx, StubState state) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            string category = form["QuestionCategory"].ToString(), subcategory = form["QuestionSubcategory"].ToString(), description = form["Description"].ToString();
            var c = state.Support.QuestionCategories.FirstOrDefault(x => x.Value == category);
            var error = c is null ? "Please choose a question category."
                : c.Choices.Count > 0 && c.Choices.All(x => x.Value != subcategory) ? "Please choose a subcategory."
                : Check(description, "description", form.Files);
            if (error is not null) return Api.Error(error);
            lock (state)
            {
                var now = DateTime.UtcNow;
                var t = new SupportTicket
                {
                    Id = state.Support.Tickets.Select(x => x.Id).DefaultIfEmpty(1000).Max() + 1, EmployeeNumber = StubState.CurrentEmployee(ctx).EmployeeNumber,
                    Category = c.Choices.Count > 0 ? $"{category} - {subcategory}" : category, Description = description, UtcCreatedAt = now, UtcUpdatedAt = now,
                    Attachments = Attachments(form.Files)
                };
                state.Support.Tickets.Add(t);
                return Api.Ok(new { t.Id });
            }
        });

        api.MapPost("/support/tickets/{id:long}/replies", async (long id, HttpContext ctx, StubState state) =>
        {
            var form = await ctx.Request.ReadFormAsync();
            var error = Check(form["Body"].ToString(), "reply", form.Files);
            lock (state)
            {
                if (Find(ctx, state, id) is not { } t) return Api.Error("Question not found.", 404);
                if (!Actions(t).Contains("reply")) return Api.Error("This question is closed.");
                if (error is not null) return Api.Error(error);
                var reply = new SupportConversation("You", form["Body"].ToString(), DateTime.UtcNow, Attachments(form.Files));
                t.Conversations.Add(reply);
                t.Status = "In Progress";
                t.UtcUpdatedAt = reply.UtcCreatedAt;
                return Api.Ok(reply);
            }
        });

        api.MapPost("/support/tickets/{id:long}/satisfaction-rating", (long id, RatingBody body, HttpContext ctx, StubState state) =>
        {
            lock (state)
            {
                if (Find(ctx, state, id) is not { } t) return Api.Error("Question not found.", 404);
                if (!Actions(t).Contains("survey")) return Api.Error("This question cannot be rated.");
                if (state.Support.Survey.RatingOptions.All(o => o.Value != body.Rating.ToString())) return Api.Error("Please choose a rating.");
                t.Rating = body.Rating;
                return Api.Ok(body.Rating);
            }
        });

        api.MapGet("/support/folders", (StubState state) => Api.Ok(state.Support.Folders));

        api.MapGet("/support/folders/{folderId:long}/articles", (long folderId, StubState state) =>
            state.Support.Folders.Any(f => f.Id == folderId)
                ? Api.Ok(state.Support.Articles.Where(a => a.FolderId == folderId).Select(a => new { a.Id, a.FolderId, a.Title }))
                : Api.Error("Folder not found.", 404));

        api.MapGet("/support/folders/{folderId:long}/articles/{id:long}", (long folderId, long id, StubState state) =>
            state.Support.Articles.FirstOrDefault(a => a.FolderId == folderId && a.Id == id) is { } article ? Api.Ok(article) : Api.Error("Article not found.", 404));

        api.MapGet("/support/articles/search", (string? term, StubState state) => Api.Ok(state.Support.Articles
            .Where(a => $"{state.Support.Folders.FirstOrDefault(f => f.Id == a.FolderId)?.Name} {a.Title} {a.Description}".Contains(term ?? "", StringComparison.OrdinalIgnoreCase))
            .Select(a => new { a.Id, a.FolderId, a.Title })));
    }

    public record RatingBody(int Rating);

    private static SupportTicket? Find(HttpContext ctx, StubState state, long id) =>
        state.Support.Tickets.FirstOrDefault(t => t.Id == id && t.EmployeeNumber == StubState.CurrentEmployee(ctx).EmployeeNumber);

    // A question can be answered until it is closed, and rated once when closed.
    private static List<string> Actions(SupportTicket t) => t.Status != "Closed" ? ["reply"] : t.Rating is null ? ["survey"] : [];

    private static object Survey(StubState state, SupportTicket t) => new
    {
        state.Support.Survey.Question,
        RatingOptions = state.Support.Survey.RatingOptions.Select(o => new { o.Value, o.IconUrl, IsSelected = o.Value == t.Rating?.ToString() })
    };

    private static string Html(string text) => WebUtility.HtmlEncode(text).Replace("\n", "<br>");

    private static string? Check(string text, string name, IFormFileCollection files) =>
        string.IsNullOrWhiteSpace(text) ? $"Please enter a {name}."
        : text.Length > 500 ? $"The {name} must be 500 characters or fewer."
        : files.Count > 3 ? "Please upload no more than 3 attachments."
        : files.Sum(f => f.Length) > 20 * 1024 * 1024 ? "Attachments exceed 20 MB." : null;

    private static List<SupportAttachment> Attachments(IFormFileCollection files) => files.Select(f => new SupportAttachment(f.FileName, f.Length)).ToList();
}
