namespace Kernel.Entities.Configuration;

public class PatientSampleCollection
{
    public int id_patient_sample_collection { get; set; }
}
