/*
 * Maps CommonDiscountBranch to the tr_common_discount_branches table.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommonDiscountBranchMap : IEntityTypeConfiguration<CommonDiscountBranch>
    {
        public void Configure(EntityTypeBuilder<CommonDiscountBranch> builder)
        {
            // The anonymous type builds a composite key in the listed order, so each branch can
            // pair with a given discount only once.
            builder.ToTable("tr_common_discount_branches").HasKey(x => new { x.id_common_discount, x.id_branch });
        }
    }
}
