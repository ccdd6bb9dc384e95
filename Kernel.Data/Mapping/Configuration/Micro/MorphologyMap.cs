/*
 * Maps Morphology to the mic_cat_morphologys table, spelled exactly this way, with
 * id_mic_morphology as its primary key.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class MorphologyMap : IEntityTypeConfiguration<Morphology>
    {
        public void Configure(EntityTypeBuilder<Morphology> builder)
        {
            builder.ToTable("mic_cat_morphologys").HasKey(x => x.id_mic_morphology);
        }
    }
}
