/*
 * Maps InvoiceReleated to the tr_invoice_releated table for EF Core, using id_invoice_releated as
 * the single primary key of each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class InvoiceReleatedMap : IEntityTypeConfiguration<InvoiceReleated>
{
    public void Configure(EntityTypeBuilder<InvoiceReleated> builder)
    {
        builder.ToTable("tr_invoice_releated");
        builder.HasKey(p => p.id_invoice_releated);
    }
}
