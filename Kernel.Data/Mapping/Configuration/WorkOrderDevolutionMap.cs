/*
 * Maps WorkOrderDevolutions, whose entity name is plural, through the singular-named map class to
 * tr_work_order_devolutions, keyed by id_work_order_devolution.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderDevolutionMap:IEntityTypeConfiguration<WorkOrderDevolutions>
    {
        public void Configure(EntityTypeBuilder<WorkOrderDevolutions> builder)
        {
            builder.ToTable("tr_work_order_devolutions").HasKey(d => d.id_work_order_devolution);
        }
    }
}
