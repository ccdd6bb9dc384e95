/*
 * Tells Entity Framework Core to store ExamProcess rows in tr_exam_processes, using
 * id_exam_process alone as the primary key that identifies each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExamProcessMap : IEntityTypeConfiguration<ExamProcess>
{
    public void Configure(EntityTypeBuilder<ExamProcess> builder)
    {
        builder.ToTable("tr_exam_processes");
        builder.HasKey(p => p.id_exam_process);
    }
}
