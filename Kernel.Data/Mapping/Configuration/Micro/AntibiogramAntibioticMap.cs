/*
 * Binds AntibiogramAntibiotic rows to mic_tr_antibiogram_antibiotics and keys them by
 * id_mic_antibiogram_antibiotic. Nothing else is configured, so the remaining columns follow
 * Entity Framework Core conventions.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class AntibiogramAntibioticMap : IEntityTypeConfiguration<AntibiogramAntibiotic>
    {
        public void Configure(EntityTypeBuilder<AntibiogramAntibiotic> builder)
        {
            builder.ToTable("mic_tr_antibiogram_antibiotics").HasKey(x => x.id_mic_antibiogram_antibiotic);
        }
    }
}
