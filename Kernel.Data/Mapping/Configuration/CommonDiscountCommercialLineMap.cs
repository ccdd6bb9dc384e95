/*
 * Maps CommonDiscountCommercialLine to the tr_common_discount_commercial_lines table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountCommercialLineMap : IEntityTypeConfiguration<CommonDiscountCommercialLine>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountCommercialLine> builder)
        {
            // Composite key of id_common_discount then id_commercial_line: a pair repeated in one
            // context or in the table is rejected as a duplicate key.
            builder.ToTable("tr_common_discount_commercial_lines").HasKey(x => new { x.id_common_discount, x.id_commercial_line });
        }
    }
}
