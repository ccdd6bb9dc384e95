namespace Kernel.Entities.Configuration;

public class WorkOrderSticker
{
    public int id_work_order_sticker { get; set; }
}
