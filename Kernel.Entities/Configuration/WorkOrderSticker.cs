/*
 * Sticker file name for a work order, with its creation time.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderSticker
{
    public int id_work_order_sticker { get; set; }
    public int id_work_order { get; set; }
    public DateTime created_at { get; set; }
    public string file_name { get; set; }
}
