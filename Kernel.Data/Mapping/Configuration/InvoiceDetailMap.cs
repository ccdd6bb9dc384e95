/*
 * Maps the InvoiceDetails entity, through the singular-named InvoiceDetailMap, to
 * tr_invoice_details for EF Core, with id_invoice_detail as its single primary key.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class InvoiceDetailMap : IEntityTypeConfiguration<InvoiceDetails>
{
    public void Configure(EntityTypeBuilder<InvoiceDetails> builder)
    {
        builder.ToTable("tr_invoice_details");
        builder.HasKey(x => x.id_invoice_detail);
    }
}
