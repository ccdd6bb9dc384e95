/*
 * Maps Antibiotic to the mic_cat_antibiotics table, keyed by id_mic_antibiotic. All other property
 * and column settings come from model conventions.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class AntibioticMap : IEntityTypeConfiguration<Antibiotic>
    {
        public void Configure(EntityTypeBuilder<Antibiotic> builder)
        {
            builder.ToTable("mic_cat_antibiotics").HasKey(x => x.id_mic_antibiotic);
        }
    }
}
