/*
 * Maps PrinterPoint to the cat_printer_points table for EF Core, with id_printer_point as the
 * primary key for each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrinterPointMap : IEntityTypeConfiguration<PrinterPoint>
{
    public void Configure(EntityTypeBuilder<PrinterPoint> builder)
    {
        builder.ToTable("cat_printer_points");
        builder.HasKey(x => x.id_printer_point);
    }
}
