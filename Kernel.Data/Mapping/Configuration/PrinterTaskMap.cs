/*
 * Maps PrinterTask to the tr_printer_tasks table for EF Core, with id_printer_task as its single
 * primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrinterTaskMap : IEntityTypeConfiguration<PrinterTask>
{
    public void Configure(EntityTypeBuilder<PrinterTask> builder)
    {
        builder.ToTable("tr_printer_tasks");
        builder.HasKey(x => x.id_printer_task);
    }
}
