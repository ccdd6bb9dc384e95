/*
 * Maps WorkOrderDay to the tr_work_order_days table, keyed by id_work_order_day. Other properties
 * follow conventions or attributes.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderDayMap: IEntityTypeConfiguration<WorkOrderDay>
    {
        public void Configure(EntityTypeBuilder<WorkOrderDay> builder)
        {
            builder.ToTable("tr_work_order_days").HasKey(x => x.id_work_order_day);
        }
    }
}
