/*
 * Configures EF Core to store MachineModel entities in the cat_machine_models table, each row
 * identified by the id_machine_model primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class MachineModelMap : IEntityTypeConfiguration<MachineModel>
{
    public void Configure(EntityTypeBuilder<MachineModel> builder)
    {
        builder.ToTable("cat_machine_models");
        builder.HasKey(mm => mm.id_machine_model);
    }
}
