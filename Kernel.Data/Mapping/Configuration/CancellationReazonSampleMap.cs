/*
 * Maps CancellationReazonSample to the cat_cancellation_reazon_sample table, identified by the
 * single key property id_cancellation_reazon_sample when EF Core builds its model.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CancellationReazonSampleMap : IEntityTypeConfiguration<CancellationReazonSample>
    {
        public void Configure(EntityTypeBuilder<CancellationReazonSample> builder)
        {
            builder.ToTable("cat_cancellation_reazon_sample").HasKey(x => x.id_cancellation_reazon_sample);
        }
    }
}
