/*
 * Maps Metadata to tr_metadata keyed by id_metadata; the type is written as
 * Entities.Configuration.Metadata, which resolves through the enclosing Kernel namespace.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MetadataMap : IEntityTypeConfiguration<Entities.Configuration.Metadata>
{
    public void Configure(EntityTypeBuilder<Entities.Configuration.Metadata> builder)
    {
        builder.ToTable("tr_metadata");
        builder.HasKey(e => e.id_metadata);
    }
}
