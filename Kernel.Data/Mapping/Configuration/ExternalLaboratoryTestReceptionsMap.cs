/*
 * Maps ExternalLaboratoryTestReceptions onto tr_external_laboratory_test_receptions, giving EF
 * Core id_external_laboratory_test_reception as the single key it uses to identify and track each
 * row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExternalLaboratoryTestReceptionsMap : IEntityTypeConfiguration<ExternalLaboratoryTestReceptions>
{
    public void Configure(EntityTypeBuilder<ExternalLaboratoryTestReceptions> builder)
    {
        builder.ToTable("tr_external_laboratory_test_receptions");
        builder.HasKey(e => e.id_external_laboratory_test_reception);
    }
}
