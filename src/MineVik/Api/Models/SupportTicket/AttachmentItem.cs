/*
 * A ticket attachment's file name and size; the name defaults to empty.
 */
namespace MineVik.Api.Models.SupportTicket;

public class AttachmentItem
{
    public string Name { get; set; } = "";

    public long Size { get; set; }
}
