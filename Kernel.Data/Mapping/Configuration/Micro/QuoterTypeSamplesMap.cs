/*
 * Maps QuoterTypeSamples to tr_quoter_type_samples, keyed by id_quoter_type_samples. No further
 * column or relationship settings are applied here.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class QuoterTypeSamplesMap : IEntityTypeConfiguration<QuoterTypeSamples>
    {
        public void Configure(EntityTypeBuilder<QuoterTypeSamples> builder)
        {
            builder.ToTable("tr_quoter_type_samples").HasKey(s => s.id_quoter_type_samples);
        }
    }
}
