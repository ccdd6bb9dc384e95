/*
 * Maps QuoterDeterDetails to tr_quoter_deter_detail, keyed by id_quoter_deter_detail. Although it
 * sits in the Micro namespace, its table name has no mic_ prefix.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class QuoterDeterDetailsMap : IEntityTypeConfiguration<QuoterDeterDetails>
    {
        public void Configure(EntityTypeBuilder<QuoterDeterDetails> builder)
        {
            builder.ToTable("tr_quoter_deter_detail").HasKey(s => s.id_quoter_deter_detail);
        }
    }
}
