/*
 * Configures EF Core to read and write ExternalLaboratoryTestPrices through
 * tr_external_laboratory_test_prices, using id_external_laboratory_test_price as its sole primary
 * key column for every row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExternalLaboratoryTestPricesMap : IEntityTypeConfiguration<ExternalLaboratoryTestPrices>
{
    public void Configure(EntityTypeBuilder<ExternalLaboratoryTestPrices> builder)
    {
        builder.ToTable("tr_external_laboratory_test_prices");
        builder.HasKey(p => p.id_external_laboratory_test_price);
    }
}
