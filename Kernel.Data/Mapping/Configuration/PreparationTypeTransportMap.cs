/*
 * Maps PreparationTypeTransport to the cat_preparation_type_transports table, giving EF Core
 * id_preparation_type_transport as the single primary key column for each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PreparationTypeTransportMap : IEntityTypeConfiguration<PreparationTypeTransport>
{
    public void Configure(EntityTypeBuilder<PreparationTypeTransport> builder)
    {
        builder.ToTable("cat_preparation_type_transports");
        builder.HasKey(p => p.id_preparation_type_transport);
    }
}
