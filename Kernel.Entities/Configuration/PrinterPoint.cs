/*
 * Named printer point tied to a username, with a deletion time.
 */
namespace Kernel.Entities.Configuration;

public class PrinterPoint
{
    public int id_printer_point { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
    public string username { get; set; }
}
