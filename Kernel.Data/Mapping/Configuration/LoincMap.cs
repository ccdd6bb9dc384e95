/*
 * Maps Loinc to the unprefixed loinc table, keyed by loinc_num, the same key column name that
 * LoincEsMap uses for loinc_es.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class LoincMap : IEntityTypeConfiguration<Loinc>
{
    public void Configure(EntityTypeBuilder<Loinc> builder)
    {
        builder.ToTable("loinc");
        builder.HasKey(l => l.loinc_num);
    }
}
