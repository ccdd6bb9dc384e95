/*
 * Maps LoincEs to the loinc_es table, which has no tr_ or cat_ prefix like the other tables here,
 * and keys rows by loinc_num.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class LoincEsMap : IEntityTypeConfiguration<LoincEs>
{
    public void Configure(EntityTypeBuilder<LoincEs> builder)
    {
        builder.ToTable("loinc_es");
        builder.HasKey(le => le.loinc_num);
    }
}
