/*
 * Maps DepartamentSpecimen to the tr_departament_specimens table with id_departament_specimen as
 * its own single-column key, not a composite one.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Kernel.Entities.Configuration;

namespace Kernel.Data.Mapping.Configuration
{
    public class DepartamentSpecimenMap : IEntityTypeConfiguration<DepartamentSpecimen>
    {
        public void Configure(EntityTypeBuilder<DepartamentSpecimen> builder)
        {
            builder.ToTable("tr_departament_specimens").HasKey(x => x.id_departament_specimen);
        }
    }
}
