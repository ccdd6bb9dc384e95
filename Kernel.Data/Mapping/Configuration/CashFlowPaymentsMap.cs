/*
 * Maps CashFlowPayments to tr_cash_flow_payments, keyed by id_cash_flow_payments; this key name
 * keeps the plural ending, unlike the key in the CashFlowWorkOrders map.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CashFlowPaymentsMap : IEntityTypeConfiguration<CashFlowPayments>
    {
        public void Configure(EntityTypeBuilder<CashFlowPayments> builder)
        {
            builder.ToTable("tr_cash_flow_payments").HasKey(w => w.id_cash_flow_payments);
        }
    }
}
