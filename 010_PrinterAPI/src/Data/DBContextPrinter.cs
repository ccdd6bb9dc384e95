using Microsoft.EntityFrameworkCore;
using PrinterAPI.Entities;

namespace PrinterAPI.Data
{
    /// <summary>
    /// The printer points that Kernel keeps in its own database.
    /// </summary>
    public class DBContextPrinter : DbContext
    {
        public DBContextPrinter(DbContextOptions<DBContextPrinter> options) : base(options) { }

        public DbSet<PrinterPoint> PrinterPoints { get; set; }
    }
}
