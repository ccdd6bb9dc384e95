/*
 * Maps WorkOrderExamAnalyte to tr_work_order_exam_analytes with id_work_order_exam_analyte as the
 * key. No foreign keys are declared in this class.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamAnalyteMap : IEntityTypeConfiguration<WorkOrderExamAnalyte>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExamAnalyte> builder)
        {
            builder.ToTable("tr_work_order_exam_analytes").HasKey(x => x.id_work_order_exam_analyte);
        }
    }
}
