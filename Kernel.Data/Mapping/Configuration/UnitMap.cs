/*
 * Maps Unit to the cat_units table with id_unit as its primary key. Everything else is left to
 * conventions.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class UnitMap: IEntityTypeConfiguration<Unit>
    {
        public void Configure(EntityTypeBuilder<Unit> builder)
        {
            builder.ToTable("cat_units").HasKey(u => u.id_unit);
        }
    }
}
