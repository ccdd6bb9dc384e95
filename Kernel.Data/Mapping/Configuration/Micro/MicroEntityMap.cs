/*
 * Maps the entities for sites, site areas, thermometers and sample types to their mic_ tables and
 * primary keys for Entity Framework Core. Each class sets only a table name and a single-property
 * key when applied to a ModelBuilder. The classes are independent of one another.
 */
using Microsoft.EntityFrameworkCore;
using Kernel.Entities.Configuration.Micro;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    /// <summary>
    /// SitesAreas comes from Kernel.Entities.Configuration rather than the imported Micro
    /// namespace, yet its table still uses the mic_tr_ prefix like the other micro tables.
    /// </summary>
    public class SitesAreasMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.SitesAreas>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.SitesAreas> builder)
        {
            builder.ToTable("mic_tr_sites_areas")
                .HasKey(s => s.id_mic_site_area);
        }
    }
    public class SitesMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.Micro.Sites>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.Micro.Sites> builder)
        {
            builder.ToTable("mic_cat_sites")
                .HasKey(s => s.id_mic_site);
        }
    }
    public class ThermometerMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.Micro.Thermometer>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.Micro.Thermometer> builder)
        {
            builder.ToTable("mic_cat_thermometer")
                .HasKey(t => t.id_thermometer);
        }
    }
    public class TypeSamplesMap : IEntityTypeConfiguration<Kernel.Entities.Configuration.Micro.TypeSamples>
    {
        public void Configure(Microsoft.EntityFrameworkCore.Metadata.Builders.EntityTypeBuilder<Kernel.Entities.Configuration.Micro.TypeSamples> builder)
        {
            builder.ToTable("mic_cat_type_samples")
                .HasKey(t => t.id_mic_type_sample);
        }
    }
}
