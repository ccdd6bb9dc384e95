/*
 * Maps WorkOrderPayments to tr_work_order_payments, keyed by the shortened property
 * id_work_order_pay rather than a full "payment" name.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class WorkOrderPaymentsMap: IEntityTypeConfiguration<WorkOrderPayments>
    {
        public void Configure(EntityTypeBuilder<WorkOrderPayments> builder)
        {
            builder.ToTable("tr_work_order_payments").HasKey(w=>w.id_work_order_pay);
        }
    }
}
