/*
 * Maps UnitConversion to cat_unit_conversions, keyed by id_unit_conversion. No relationship to the
 * units table is configured in this class.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class UnitConversionMap : IEntityTypeConfiguration<UnitConversion>
    {
        public void Configure(EntityTypeBuilder<UnitConversion> builder)
        {
            builder.ToTable("cat_unit_conversions").HasKey(u => u.id_unit_conversion);
        }
    }
}
