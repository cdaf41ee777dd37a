/*
 * The choices for the new-ticket form: question categories, each with its own list of choice
 * values.
 */
namespace MineVik.Api.Models.SupportTicket;

public class TicketFormFieldsItem
{
    public List<QuestionCategoryItem> QuestionCategories { get; set; } = [];
}

public class QuestionCategoryItem
{
    public string Value { get; set; } = "";

    public List<QuestionChoiceItem> Choices { get; set; } = [];
}

public class QuestionChoiceItem
{
    public string Value { get; set; } = "";
}
