/*
 * Maps CfdiPayments to the tr_cfdi_payments table, with id_cfdi_payment as the primary key EF Core
 * tracks each instance by.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CfdiPaymentsMap : IEntityTypeConfiguration<CfdiPayments>
    {
        public void Configure(EntityTypeBuilder<CfdiPayments> builder)
        {
            builder.ToTable("tr_cfdi_payments").HasKey(x => x.id_cfdi_payment);
        }
    }
}
