/*
 * Binds InvoicePaymentComplement to tr_invoice_payment_complement so EF Core can persist it, using
 * id_invoice_payment_complement as the one primary key column for each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class InvoicePaymentComplementMap : IEntityTypeConfiguration<InvoicePaymentComplement>
{
    public void Configure(EntityTypeBuilder<InvoicePaymentComplement> builder)
    {
        builder.ToTable("tr_invoice_payment_complement");
        builder.HasKey(x => x.id_invoice_payment_complement);
    }
}
