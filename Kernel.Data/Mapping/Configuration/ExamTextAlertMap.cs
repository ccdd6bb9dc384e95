/*
 * Points the ExamTextAlert entity at the tr_exam_text_alert table for EF Core and keys each row by
 * id_exam_text_alert alone.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExamTextAlertMap : IEntityTypeConfiguration<ExamTextAlert>
{
    public void Configure(EntityTypeBuilder<ExamTextAlert> builder)
    {
        builder.ToTable("tr_exam_text_alert");
        builder.HasKey(x => x.id_exam_text_alert);
    }
}
