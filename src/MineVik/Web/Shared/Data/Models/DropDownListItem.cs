/*
 * One drop-down entry; RoadShowClient reads road show hubs into these.
 */
namespace MineVik.Web.Shared.Data.Models;

public class DropDownListItem
{
    public string Value { get; set; }

    public string Text { get; set; }

    public bool IsSelected { get; set; }
}
