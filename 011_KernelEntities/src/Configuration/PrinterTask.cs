namespace Kernel.Entities.Configuration;

public class PrinterTask
{
    public int id_printer_task { get; set; }
}
