/*
 * Maps CultureBacterium to mic_tr_culture_bacteriums and sets id_mic_culture_bacterium as the key.
 * No foreign keys or navigation settings are declared here.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class CultureBacteriumMap : IEntityTypeConfiguration<CultureBacterium>
    {
        public void Configure(EntityTypeBuilder<CultureBacterium> builder)
        {
            builder.ToTable("mic_tr_culture_bacteriums").HasKey(x => x.id_mic_culture_bacterium);
        }
    }
}
