/*
 * Maps CommonDiscountSection to the tr_common_discount_sections table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountSectionMap : IEntityTypeConfiguration<CommonDiscountSection>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountSection> builder)
        {
            // Composite key (id_common_discount, id_section) in that order; neither part alone
            // identifies a row.
            builder.ToTable("tr_common_discount_sections").HasKey(x => new { x.id_common_discount, x.id_section });
        }
    }
}
