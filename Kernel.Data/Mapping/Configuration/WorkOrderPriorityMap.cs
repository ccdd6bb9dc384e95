/*
 * Maps WorkOrderPriority to tr_work_order_priorities with id_work_order_priority as the key.
 * Everything else is left to model conventions.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderPriorityMap: IEntityTypeConfiguration<WorkOrderPriority>
    {
        public void Configure(EntityTypeBuilder<WorkOrderPriority> builder)
        {
            builder.ToTable("tr_work_order_priorities").HasKey(p => p.id_work_order_priority);
        }
    }
}
