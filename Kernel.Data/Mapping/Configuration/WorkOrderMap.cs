/*
 * Maps WorkOrder to the tr_work_orders table with id_work_order as its primary key. Related work
 * order tables are configured separately.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderMap : IEntityTypeConfiguration<WorkOrder>
    {
        public void Configure(EntityTypeBuilder<WorkOrder> builder)
        {
            builder.ToTable("tr_work_orders").HasKey(w => w.id_work_order);
        }
    }
}
