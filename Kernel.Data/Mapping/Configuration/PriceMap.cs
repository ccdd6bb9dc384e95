/*
 * Maps Price to the tr_prices table for EF Core, identifying each row by the id_price column
 * alone.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PriceMap : IEntityTypeConfiguration<Price>
{
    public void Configure(EntityTypeBuilder<Price> builder)
    {
        builder.ToTable("tr_prices");
        builder.HasKey(p => p.id_price);
    }
}
