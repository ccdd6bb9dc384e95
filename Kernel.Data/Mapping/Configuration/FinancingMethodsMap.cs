/*
 * Maps FinancingMethods to the cat_financing_methods table for EF Core, with the
 * id_financing_methods property as its single primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class FinancingMethodsMap : IEntityTypeConfiguration<FinancingMethods>
{
    public void Configure(EntityTypeBuilder<FinancingMethods> builder)
    {
        builder.ToTable("cat_financing_methods");
        builder.HasKey(f => f.id_financing_methods);
    }
}
