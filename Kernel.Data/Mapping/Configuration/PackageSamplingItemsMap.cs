/*
 * Maps PackageSamplingItems to tr_package_sampling_items under a composite key of id_sampling and
 * id_sampling_items, so only each combination must be unique.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PackageSamplingItemsMap : IEntityTypeConfiguration<PackageSamplingItems>
{
    public void Configure(EntityTypeBuilder<PackageSamplingItems> builder)
    {
        builder.ToTable("tr_package_sampling_items");
        // Key columns follow the anonymous type's member order: id_sampling first, then
        // id_sampling_items.
        builder.HasKey(x => new
        {
            x.id_sampling,
            x.id_sampling_items
        });
    }
}
