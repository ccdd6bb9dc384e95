/*
 * Maps WorkOrderExam to the tr_work_order_exams table, keyed by id_work_order_exam. Sticker-exam
 * links reference this key column.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamMap:IEntityTypeConfiguration<WorkOrderExam>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExam> builder)
        {
            builder.ToTable("tr_work_order_exams").HasKey(we => we.id_work_order_exam);
        }
    }
}
