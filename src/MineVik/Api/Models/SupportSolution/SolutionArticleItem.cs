/*
 * A full article: the search fields plus a description that defaults to empty.
 */
namespace MineVik.Api.Models.SupportSolution;

public class SolutionArticleItem : SolutionArticleFromSearchItem
{
    public string Description { get; set; } = "";
}
