/*
 * Configures EF Core to store InfoAnalyte entities in the cat_info_analytes table, each row
 * identified by its id_info_analyte primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class InfoAnalyteMap : IEntityTypeConfiguration<InfoAnalyte>
{
    public void Configure(EntityTypeBuilder<InfoAnalyte> builder)
    {
        builder.ToTable("cat_info_analytes");
        builder.HasKey(x => x.id_info_analyte);
    }
}
