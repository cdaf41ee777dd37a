/*
 * A quiz as a list of questions, each with an id, a type id and four answer texts.
 */
namespace MineVik.Api.Models.Qualification;

public class QuizItem
{
    /// <summary>
    /// Starts empty, so a quiz with no questions is an empty list, not null.
    /// </summary>
    public List<QuizQuestionItem> Questions { get; set; } = [];
}

public class QuizQuestionItem
{
    public int QuestionId { get; set; }

    public int QuestionTypeId { get; set; }

    public string Question { get; set; }

    public string Answer1 { get; set; }

    public string Answer2 { get; set; }

    public string Answer3 { get; set; }

    public string Answer4 { get; set; }
}
