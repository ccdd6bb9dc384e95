namespace Kernel.Entities.Configuration;

public class PatientSampleCollectionExam
{
    public int id_patient_sample_collection_exam { get; set; }
}
