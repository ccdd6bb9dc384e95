/*
 * Maps WorkOrderLogs to tr_work_order_logs through the plural-named map class, with the shortened
 * id_wo_logs as its primary key.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrdersLogsMap : IEntityTypeConfiguration<WorkOrderLogs>
    {
        public void Configure(EntityTypeBuilder<WorkOrderLogs> builder)
        {
            builder.ToTable("tr_work_order_logs").HasKey(x => x.id_wo_logs);
        }
    }
}
