/*
 * Maps PrintType to the singular cat_print_type table for EF Core, with id_print_type as its
 * single primary key.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PrintTypeMap : IEntityTypeConfiguration<PrintType>
{
    public void Configure(EntityTypeBuilder<PrintType> builder)
    {
        builder.ToTable("cat_print_type");
        builder.HasKey(p => p.id_print_type);
    }
}
