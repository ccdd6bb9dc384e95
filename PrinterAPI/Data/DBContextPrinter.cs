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

        // Deleted printer points are hidden, as in Kernel's own context.
        protected override void OnModelCreating(ModelBuilder modelBuilder) => modelBuilder.Entity<PrinterPoint>().HasQueryFilter(x => x.deleted_at == null);
    }
}
