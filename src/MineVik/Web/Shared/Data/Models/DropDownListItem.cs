namespace MineVik.Web.Shared.Data.Models;

public class DropDownListItem
{
    public string Text { get; set; }

    public string Value { get; set; }
}
