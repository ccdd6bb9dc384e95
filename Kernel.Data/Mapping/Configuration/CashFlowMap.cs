/*
 * Maps CashFlow to the tr_cash_flow table with id_cash_flow as its primary key, which EF Core
 * needs for tracking.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CashFlowMap : IEntityTypeConfiguration<CashFlow>
    {
        public void Configure(EntityTypeBuilder<CashFlow> builder)
        {
            builder.ToTable("tr_cash_flow").HasKey(w => w.id_cash_flow);
        }
    }
}
