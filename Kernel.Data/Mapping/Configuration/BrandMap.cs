/*
 * Maps Brand to the cat_brands table and makes id_brand the primary key EF Core uses to track
 * instances.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;


namespace Kernel.Data.Mapping.Configuration
{
    public class BrandMap : IEntityTypeConfiguration<Brand>
    {
        public void Configure(EntityTypeBuilder<Brand> builder)
        {
            builder.ToTable("cat_brands").HasKey(x => x.id_brand);
        }
    }
}
