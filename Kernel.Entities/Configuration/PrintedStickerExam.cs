/*
 * Records when a sticker for a work order exam was printed, and at which printer point.
 */
namespace Kernel.Entities.Configuration;

public class PrintedStickerExam
{
    public int id_printed_sticker_exam { get; set; }
    public int id_work_order_exam { get; set; }
    public DateTime created_at { get; set; }
    public int id_printer_point { get; set; }
}
