/*
 * Maps PatientSampleCollectionExam to tr_patient_sample_collection_exams keyed by
 * id_patient_sample_collection_exam; unlike PatientSampleCollectionMap, this configuration class
 * is internal to its assembly.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Kernel.Data.Mapping.Configuration;

internal class PatientSampleCollectionExamMap : IEntityTypeConfiguration<PatientSampleCollectionExam>
{
    public void Configure(EntityTypeBuilder<PatientSampleCollectionExam> builder)
    {
        builder.ToTable("tr_patient_sample_collection_exams");
        builder.HasKey(x => x.id_patient_sample_collection_exam);
    }
}
