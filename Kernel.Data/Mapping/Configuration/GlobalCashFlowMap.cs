/*
 * Maps GlobalCashFlow to the tr_global_cash_flow table with id_global_cash_flow as its primary
 * key. Other properties map by convention or attributes.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class GlobalCashFlowMap : IEntityTypeConfiguration<GlobalCashFlow>
    {
        public void Configure(EntityTypeBuilder<GlobalCashFlow> builder)
        {
            builder.ToTable("tr_global_cash_flow").HasKey(w => w.id_global_cash_flow);
        }
    }
}
