/*
 * Maps WorkOrderExamResultsImage to tr_work_order_exam_results_image. Its key property,
 * id_work_order_exam_result_image, uses singular "result", while the entity name uses plural
 * "Results".
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamResultsImageMap : IEntityTypeConfiguration<WorkOrderExamResultsImage>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExamResultsImage> builder)
        {
            builder.ToTable("tr_work_order_exam_results_image").HasKey(x => x.id_work_order_exam_result_image);
        }
    }
}
