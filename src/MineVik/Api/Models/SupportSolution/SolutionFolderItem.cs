/*
 * A solution folder's id and name; the name defaults to empty.
 */
namespace MineVik.Api.Models.SupportSolution;

public class SolutionFolderItem
{
    public long Id { get; set; }

    public string Name { get; set; } = "";
}
