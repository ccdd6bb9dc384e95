/*
 * Maps DetailSample to mic_tr_detail_samples with id_mic_detail_sample as the primary key. No
 * other property rules are set in this configuration.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class DetailSampleMap: IEntityTypeConfiguration<DetailSample>
    {
        public void Configure(EntityTypeBuilder<DetailSample> builder)
        {
            builder.ToTable("mic_tr_detail_samples").HasKey(s=>s.id_mic_detail_sample);
        }
    }
}
