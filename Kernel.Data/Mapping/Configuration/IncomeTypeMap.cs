/*
 * Maps IncomeType onto the cat_income_types table for EF Core, making id_income_type the single
 * primary key column for each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class IncomeTypeMap : IEntityTypeConfiguration<IncomeType>
{
    public void Configure(EntityTypeBuilder<IncomeType> builder)
    {
        builder.ToTable("cat_income_types");
        builder.HasKey(a => a.id_income_type);
    }
}
