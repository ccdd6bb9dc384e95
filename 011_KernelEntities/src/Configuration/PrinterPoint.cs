namespace Kernel.Entities.Configuration;

public class PrinterPoint
{
    public int id_printer_point { get; set; }
}
