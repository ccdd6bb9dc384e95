/*
 * Maps WorkOrderStickerExam to tr_work_order_sticker_exams as a link table whose rows are
 * identified by a sticker and exam pair.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderStickerExamMap : IEntityTypeConfiguration<WorkOrderStickerExam>
    {
        public void Configure(EntityTypeBuilder<WorkOrderStickerExam> builder)
        {
            // The composite key allows each sticker and exam pair only once, with key columns
            // ordered sticker first and then exam.
            builder.ToTable("tr_work_order_sticker_exams").HasKey(w => new { w.id_work_order_sticker, w.id_work_order_exam });
        }
    }
}
