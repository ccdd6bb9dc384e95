/*
 * Maps CommonDiscountCondition to tr_common_discount_conditions, identified by its own
 * id_common_discount_condition rather than a composite discount-based key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountConditionMap : IEntityTypeConfiguration<CommonDiscountCondition>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountCondition> builder)
        {
            builder.ToTable("tr_common_discount_conditions").HasKey(x => x.id_common_discount_condition);
        }
    }
}
