/*
 * A satisfaction survey question with its rating options, each with a value, an icon URL and a
 * selected flag.
 */
namespace MineVik.Api.Models.SupportTicket;

public class SurveyQuestionItem
{
    public string Question { get; set; } = "";

    public List<RatingOptionItem> RatingOptions { get; set; } = [];
}

public class RatingOptionItem
{
    public string Value { get; set; } = "";

    public string IconUrl { get; set; } = "";

    public bool IsSelected { get; set; }
}
