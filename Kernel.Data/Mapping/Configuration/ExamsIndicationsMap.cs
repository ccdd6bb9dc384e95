/*
 * Maps ExamsIndications to tr_exams_indications under a composite key of id_exam and
 * id_exam_indication, so only each pair must be unique, not either column by itself.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExamsIndicationsMap : IEntityTypeConfiguration<ExamsIndications>
{
    public void Configure(EntityTypeBuilder<ExamsIndications> builder)
    {
        builder.ToTable("tr_exams_indications");
        builder.HasKey(ei => new { ei.id_exam, ei.id_exam_indication });
    }
}
