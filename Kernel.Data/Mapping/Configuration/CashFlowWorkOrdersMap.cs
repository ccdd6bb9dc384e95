/*
 * Maps CashFlowWorkOrders to the tr_cash_flow_work_orders table with the singular-named
 * id_cash_flow_work_order as its single-column primary key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CashFlowWorkOrdersMap : IEntityTypeConfiguration<CashFlowWorkOrders>
    {
        public void Configure(EntityTypeBuilder<CashFlowWorkOrders> builder)
        {
            builder.ToTable("tr_cash_flow_work_orders").HasKey(w => w.id_cash_flow_work_order);
        }
    }
}
