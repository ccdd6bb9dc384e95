/*
 * Maps Machine to tr_machines keyed by id_machine; the class is internal, so it can only be
 * referenced inside its own assembly.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

internal class MachineMap : IEntityTypeConfiguration<Machine>
{
    public void Configure(EntityTypeBuilder<Machine> builder)
    {
        builder.ToTable("tr_machines");
        builder.HasKey(m => m.id_machine);
    }
}
