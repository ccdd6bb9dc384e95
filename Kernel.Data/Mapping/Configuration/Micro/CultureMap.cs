/*
 * Maps Culture to mic_cat_cultures, keyed by id_mic_culture. Other columns take their names and
 * types from conventions.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class CultureMap : IEntityTypeConfiguration<Culture>
    {
        public void Configure(EntityTypeBuilder<Culture> builder)
        {
            builder.ToTable("mic_cat_cultures").HasKey(x => x.id_mic_culture);
        }
    }
}
