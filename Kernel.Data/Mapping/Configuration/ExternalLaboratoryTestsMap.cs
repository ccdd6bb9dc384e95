/*
 * Tells EF Core that ExternalLaboratoryTests rows live in tr_external_laboratory_tests and that
 * id_external_laboratory_test alone is the primary key for each of them.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExternalLaboratoryTestsMap : IEntityTypeConfiguration<ExternalLaboratoryTests>
{
    public void Configure(EntityTypeBuilder<ExternalLaboratoryTests> builder)
    {
        builder.ToTable("tr_external_laboratory_tests");
        builder.HasKey(e => e.id_external_laboratory_test);
    }
}
