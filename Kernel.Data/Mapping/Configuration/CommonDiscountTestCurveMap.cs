/*
 * Maps CommonDiscountTestCurve to tr_common_discount_test_curves with its own single key
 * id_common_discount_test_curve instead of a discount-plus-item composite key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountTestCurveMap : IEntityTypeConfiguration<CommonDiscountTestCurve>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountTestCurve> builder)
        {
            builder.ToTable("tr_common_discount_test_curves").HasKey(x => x.id_common_discount_test_curve);
        }
    }
}
