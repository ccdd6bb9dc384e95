/*
 * Maps SampleMic to mic_cat_sample with id_mic_sample as its primary key. Unlike most of these
 * mapping classes, this one is declared internal.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    internal class SampleMicMap : IEntityTypeConfiguration<SampleMic>
    {
        public void Configure(EntityTypeBuilder<SampleMic> builder)
        {
            builder.ToTable("mic_cat_sample").HasKey(s=>s.id_mic_sample);
        }
    }
}
