/*
 * Links a sample collection to one work order exam, with a taken flag for each exam.
 */
namespace Kernel.Entities.Configuration;

public class PatientSampleCollectionExam
{
    public int id_patient_sample_collection_exam { get; set; }
    public int id_patient_sample_collection { get; set; }
    public int id_work_order_exam { get; set; }
    public bool taken { get; set; }
}
