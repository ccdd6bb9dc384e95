/*
 * Maps WorkOrderDiscount to tr_work_order_discounts with id_work_order_discount as its primary
 * key. No other mapping rules are declared.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderDiscountMap: IEntityTypeConfiguration<WorkOrderDiscount>
    {
        public void Configure(EntityTypeBuilder<WorkOrderDiscount> builder)
        {
            builder.ToTable("tr_work_order_discounts").HasKey(g=>g.id_work_order_discount);
        }
    }
}
