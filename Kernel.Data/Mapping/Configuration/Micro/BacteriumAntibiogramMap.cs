/*
 * Maps BacteriumAntibiogram to mic_tr_bacterium_antibiograms with id_mic_bacterium_antibiogram as
 * its key. Tracking and updates of these rows depend on that key.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class BacteriumAntibiogramMap: IEntityTypeConfiguration<BacteriumAntibiogram>
    {
        public void Configure(EntityTypeBuilder<BacteriumAntibiogram> builder)
        {
            builder.ToTable("mic_tr_bacterium_antibiograms").HasKey(s=>s.id_mic_bacterium_antibiogram);
        }
    }
}
