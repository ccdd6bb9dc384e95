/*
 * Binds the ExternalLaboratories entity to the cat_external_laboratories table for EF Core,
 * identifying each row by the id_external_laboratory primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class ExternalLaboratoriesMap : IEntityTypeConfiguration<ExternalLaboratories>
{
    public void Configure(EntityTypeBuilder<ExternalLaboratories> builder)
    {
        builder.ToTable("cat_external_laboratories");
        builder.HasKey(el => el.id_external_laboratory);
    }
}
