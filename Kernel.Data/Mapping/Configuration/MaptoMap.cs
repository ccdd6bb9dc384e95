/*
 * Maps Mapto to the mapto table and uses its loinc property, rather than an id_ column, as the
 * single primary key.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MaptoMap : IEntityTypeConfiguration<Mapto>
{
    public void Configure(EntityTypeBuilder<Mapto> builder)
    {
        builder.ToTable("mapto");
        builder.HasKey(m => m.loinc);
    }
}
