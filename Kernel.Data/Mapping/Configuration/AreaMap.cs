/*
 * Maps the Area entity to the cat_areas table and declares id_area as its primary key for EF Core.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class AreaMap : IEntityTypeConfiguration<Area>
    {
        public void Configure(EntityTypeBuilder<Area> builder)
        {
            builder.ToTable("cat_areas").HasKey(x => x.id_area);
        }
    }
}
