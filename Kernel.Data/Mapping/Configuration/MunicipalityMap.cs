/*
 * Maps Municipality to the singular cat_municipality table for EF Core, keyed by id_municipality
 * alone, so each row is identified by that one column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MunicipalityMap : IEntityTypeConfiguration<Municipality>
{
    public void Configure(EntityTypeBuilder<Municipality> builder)
    {
        builder.ToTable("cat_municipality");
        builder.HasKey(m => m.id_municipality);

    }
}
