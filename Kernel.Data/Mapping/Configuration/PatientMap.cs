/*
 * Maps Patient to the cat_patients table for EF Core, with id_patient as the single primary key
 * column of each row.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PatientMap : IEntityTypeConfiguration<Patient>
{
    public void Configure(EntityTypeBuilder<Patient> builder)
    {
        builder.ToTable("cat_patients");
        builder.HasKey(p => p.id_patient);
    }
}
