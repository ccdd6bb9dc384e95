/*
 * Maps Method to the cat_methods table for EF Core, making id_method the single primary key column
 * of each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MethodMap : IEntityTypeConfiguration<Method>
{
    public void Configure(EntityTypeBuilder<Method> builder)
    {
        builder.ToTable("cat_methods");
        builder.HasKey(x => x.id_method);
    }
}
