/*
 * File name for one printer point and work order, with its creation time.
 */
namespace Kernel.Entities.Configuration;

public class PrinterTask
{
    public int id_printer_task { get; set; }
    public int id_printer_point { get; set; }
    public int id_work_order { get; set; }
    public string file_name { get; set; }
    public DateTime created_at { get; set; }
}
