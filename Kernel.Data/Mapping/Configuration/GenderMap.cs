/*
 * Connects the Gender entity to the cat_genders table in EF Core and uses id_gender as the primary
 * key identifying each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class GenderMap : IEntityTypeConfiguration<Gender>
{
    public void Configure(EntityTypeBuilder<Gender> builder)
    {
        builder.ToTable("cat_genders");
        builder.HasKey(g => g.id_gender);
    }
}
