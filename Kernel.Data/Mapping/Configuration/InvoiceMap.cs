/*
 * Maps the Invoices entity to the singular tr_invoice table for EF Core, identifying each row by
 * the id_invoice column alone.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class InvoiceMap : IEntityTypeConfiguration<Invoices>
{
    public void Configure(EntityTypeBuilder<Invoices> builder)
    {
        builder.ToTable("tr_invoice");
        builder.HasKey(x => x.id_invoice);
    }
}
