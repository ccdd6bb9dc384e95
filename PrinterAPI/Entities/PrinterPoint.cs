/*
 * Printer point read from cat_printer_points; the query filter in DBContextPrinter hides rows
 * whose deleted_at is set.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrinterAPI.Entities
{
    [Table("cat_printer_points")]
    public class PrinterPoint : ISoftDelete
    {
        [Key] public int id_printer_point { get; set; }
        public string username { get; set; }
        public DateTime? deleted_at { get; set; }
    }
}
