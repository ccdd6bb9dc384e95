/*
 * Maps Material to the cat_materials table for EF Core, with id_material as the sole primary key
 * column of each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MaterialMap : IEntityTypeConfiguration<Material>
{
    public void Configure(EntityTypeBuilder<Material> builder)
    {
        builder.ToTable("cat_materials");
        builder.HasKey(x => x.id_material);
    }
}
