/*
 * Maps PrintTypeWorkOrder to tr_print_work_order, whose key column id_print_work_order leaves out
 * the "type" part of the entity's name.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrintTypeWorkOrderMap : IEntityTypeConfiguration<PrintTypeWorkOrder>
{
    public void Configure(EntityTypeBuilder<PrintTypeWorkOrder> builder)
    {
        builder.ToTable("tr_print_work_order");
        builder.HasKey(p => p.id_print_work_order);
    }
}
