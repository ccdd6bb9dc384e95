/*
 * Maps WorkOrderExamResult to tr_work_order_exam_results with id_work_order_exam_result as its
 * key. No other property rules are set here.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamResultMap : IEntityTypeConfiguration<WorkOrderExamResult>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExamResult> builder)
        {
            builder.ToTable("tr_work_order_exam_results").HasKey(x => x.id_work_order_exam_result);
        }
    }
}
