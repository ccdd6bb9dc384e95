/*
 * Maps CommercialLine to the cat_commercial_lines table with id_commercial_line as the primary key
 * EF Core uses.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CommercialLineMap : IEntityTypeConfiguration<CommercialLine>
    {
        public void Configure(EntityTypeBuilder<CommercialLine> builder)
        {
            builder.ToTable("cat_commercial_lines").HasKey(c => c.id_commercial_line);
        }
    }
}
