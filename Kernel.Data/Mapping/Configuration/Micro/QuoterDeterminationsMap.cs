/*
 * Maps QuoterDeterminations to tr_quoter_determinations with id_quoter_determination as the key.
 * The property name is singular while the entity name is plural.
 */
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration.Micro
{
    public class QuoterDeterminationsMap : IEntityTypeConfiguration<QuoterDeterminations>
    {
        public void Configure(EntityTypeBuilder<QuoterDeterminations> builder)
        {
            builder.ToTable("tr_quoter_determinations").HasKey(s => s.id_quoter_determination);
        }
    }
}
