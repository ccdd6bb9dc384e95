/*
 * Maps CommonDiscount to tr_common_discounts keyed by id_common_discount, the value that the
 * composite keys of the branch, commercial-line, exam-exclude and section maps start with.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountMap : IEntityTypeConfiguration<CommonDiscount>
    {
        public void Configure(EntityTypeBuilder<CommonDiscount> builder)
        {
            builder.ToTable("tr_common_discounts").HasKey(x => x.id_common_discount);
        }
    }
}
