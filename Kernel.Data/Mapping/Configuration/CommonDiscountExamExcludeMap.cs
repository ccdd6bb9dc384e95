/*
 * Maps CommonDiscountExamExclude to the tr_common_discount_exam_excludes table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountExamExcludeMap : IEntityTypeConfiguration<CommonDiscountExamExclude>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountExamExclude> builder)
        {
            // The key is the pair id_common_discount and id_exam, so a given exam can be recorded
            // for one discount at most once.
            builder.ToTable("tr_common_discount_exam_excludes").HasKey(x => new { x.id_common_discount, x.id_exam });
        }
    }
}
