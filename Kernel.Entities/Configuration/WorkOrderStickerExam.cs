/*
 * Pairs a work order sticker with one work order exam that it covers.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderStickerExam
{
    public int id_work_order_sticker { get; set; }
    public int id_work_order_exam { get; set; }
}
