/*
 * Maps Sampling to the mic_tr_samplings table and keys it by id_mic_sampling. All other columns
 * follow model conventions.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class SamplingMap : IEntityTypeConfiguration<Sampling>
    {
        public void Configure(EntityTypeBuilder<Sampling> builder)
        {
            builder.ToTable("mic_tr_samplings").HasKey(s=>s.id_mic_sampling); 
        }
    }
}
