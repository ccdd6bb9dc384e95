/*
 * Maps TypeRates to the singular-named cat_type_rate table, with id_type_rate as primary key. No
 * other rules are declared.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class TypeRatesMap : IEntityTypeConfiguration<TypeRates>
    {
        public void Configure(EntityTypeBuilder<TypeRates> builder)
        {
            builder.ToTable("cat_type_rate").HasKey(t => t.id_type_rate);
        }
    }
}
