/*
 * Maps CommonDiscountTest to the tr_common_discount_test table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountTestMap : IEntityTypeConfiguration<CommonDiscountTest>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountTest> builder)
        {
            // An anonymous type with one member yields a single-column key, the same as HasKey(x
            // => x.id_common_discount_test).
            builder.ToTable("tr_common_discount_test").HasKey(x => new { x.id_common_discount_test });
        }
    }
}
