/*
 * Maps Bacterium to mic_cat_Bacteriums, keyed by id_mic_bacterium. The table name keeps its
 * capital B, which matters on case-sensitive database collations.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class BacteriumMap : IEntityTypeConfiguration<Bacterium>
    {
        public void Configure(EntityTypeBuilder<Bacterium> builder)
        {
            builder.ToTable("mic_cat_Bacteriums").HasKey(x => x.id_mic_bacterium);
        }
    }
}
