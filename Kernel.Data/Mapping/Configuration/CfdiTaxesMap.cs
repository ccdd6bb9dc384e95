/*
 * Maps CfdiTaxes to the tr_cfdi_taxes table, identifying each row by the single key property
 * id_cfdi_tax.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CfdiTaxesMap : IEntityTypeConfiguration<CfdiTaxes>
    {
        public void Configure(EntityTypeBuilder<CfdiTaxes> builder)
        {
            builder.ToTable("tr_cfdi_taxes").HasKey(x => x.id_cfdi_tax);
        }
    }
}
