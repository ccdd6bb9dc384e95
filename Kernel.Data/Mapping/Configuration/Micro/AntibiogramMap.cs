/*
 * Maps the Antibiogram entity to mic_cat_antibiograms with id_mic_antibiogram as the single-column
 * primary key. No relationships or column rules are declared.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class AntibiogramMap : IEntityTypeConfiguration<Antibiogram>
    {
        public void Configure(EntityTypeBuilder<Antibiogram> builder)
        {
            builder.ToTable("mic_cat_antibiograms").HasKey(x => x.id_mic_antibiogram);
        }
    }
}
