/*
 * An article found by search: its id, folder id and a title that defaults to empty.
 */
namespace MineVik.Api.Models.SupportSolution;

public class SolutionArticleFromSearchItem
{
    public long Id { get; set; }

    public long FolderId { get; set; }

    public string Title { get; set; } = "";
}
