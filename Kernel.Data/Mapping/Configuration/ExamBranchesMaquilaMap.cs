/*
 * Maps ExamBranchesMaquila to the tr_exams_branches_maquila table, identifying each row by the
 * single key property id_exams_branches_maquila for EF Core.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class ExamBranchesMaquilaMap : IEntityTypeConfiguration<ExamBranchesMaquila>
    {
        public void Configure(EntityTypeBuilder<ExamBranchesMaquila> builder)
        {
            builder.ToTable("tr_exams_branches_maquila").HasKey(c => c.id_exams_branches_maquila);
        }
    }
}
