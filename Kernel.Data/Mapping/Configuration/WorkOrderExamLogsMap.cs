/*
 * Maps WorkOrderExamLogs to tr_work_order_exam_logs with id_work_order_exam_log as its primary
 * key. Other columns follow conventions.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamLogsMap : IEntityTypeConfiguration<WorkOrderExamLogs>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExamLogs> builder)
        {
            builder.ToTable("tr_work_order_exam_logs").HasKey(x => x.id_work_order_exam_log );
        }
    }
}
