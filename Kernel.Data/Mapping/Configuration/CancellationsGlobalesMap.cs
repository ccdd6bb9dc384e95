/*
 * Maps CancellationsGlobales to tr_cancellations_globales; the key is id_cancellation_global,
 * singular, while the entity and table names are plural.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class CancellationsGlobalesMap : IEntityTypeConfiguration<CancellationsGlobales>
    {
        public void Configure(EntityTypeBuilder<CancellationsGlobales> builder)
        {
            builder.ToTable("tr_cancellations_globales").HasKey(w => w.id_cancellation_global);
        }
    }
}
