/*
 * Maps ExamMethod to the tr_exam_methods table with id_exam_method as the primary key EF Core
 * uses.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class ExamMethodMap : IEntityTypeConfiguration<ExamMethod>
    {
        public void Configure(EntityTypeBuilder<ExamMethod> builder)
        {
            builder.ToTable("tr_exam_methods").HasKey(a => a.id_exam_method);
        }
    }
}
