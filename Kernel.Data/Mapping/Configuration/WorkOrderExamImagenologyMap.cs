/*
 * Maps WorkOrderExamImagenology to tr_work_order_exam_imagenology, keyed by
 * id_work_order_exam_imagenology. Unlike its neighbours, this file keeps nullable reference
 * checking enabled.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderExamImagenologyMap : IEntityTypeConfiguration<WorkOrderExamImagenology>
    {
        public void Configure(EntityTypeBuilder<WorkOrderExamImagenology> builder)
        {
            builder.ToTable("tr_work_order_exam_imagenology").HasKey(x => x.id_work_order_exam_imagenology);
        }
    }
}
