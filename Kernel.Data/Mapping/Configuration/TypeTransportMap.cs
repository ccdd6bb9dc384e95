/*
 * Maps TypeTransport to cat_type_transports with id_type_transport as its key. Other properties
 * map by convention or by attributes on the entity.
 */
#nullable disable
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration
{
    public class TypeTransportMap: IEntityTypeConfiguration<TypeTransport>
    {
        public void Configure(EntityTypeBuilder<TypeTransport> builder)
        {
            builder.ToTable("cat_type_transports").HasKey(t => t.id_type_transport);
        }
    }
}
