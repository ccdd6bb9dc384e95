/*
 * Maps ExamIndication to the cat_exam_indications table with id_exam_indication as the primary key
 * EF Core tracks rows by.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class ExamIndicationMap : IEntityTypeConfiguration<ExamIndication>
    {
        public void Configure(EntityTypeBuilder<ExamIndication> builder)
        {
            builder.ToTable("cat_exam_indications").HasKey(i => i.id_exam_indication);
        }
    }
}
