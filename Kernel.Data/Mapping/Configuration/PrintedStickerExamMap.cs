/*
 * Maps PrintedStickerExam to tr_printed_sticker_exams for EF Core, identifying each row by the
 * single id_printed_sticker_exam primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrintedStickerExamMap : IEntityTypeConfiguration<PrintedStickerExam>
{
    public void Configure(EntityTypeBuilder<PrintedStickerExam> builder)
    {
        builder.ToTable("tr_printed_sticker_exams");
        builder.HasKey(x => x.id_printed_sticker_exam);
    }
}
