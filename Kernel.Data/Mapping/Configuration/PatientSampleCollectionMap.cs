/*
 * Maps PatientSampleCollection to tr_patient_sample_collections for EF Core, identifying each row
 * by the single id_patient_sample_collection primary key column.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

public class PatientSampleCollectionMap : IEntityTypeConfiguration<PatientSampleCollection>
{
    public void Configure(EntityTypeBuilder<PatientSampleCollection> builder)
    {
        builder.ToTable("tr_patient_sample_collections");
        builder.HasKey(x => x.id_patient_sample_collection);
    }
}
