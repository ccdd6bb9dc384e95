/*
 * Sample collection record for one work order and its nim, holding an int status, a consent flag,
 * two answer strings and comments.
 */
namespace Kernel.Entities.Configuration;

public class PatientSampleCollection
{
    public int id_patient_sample_collection { get; set; }
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int status { get; set; }
    public bool consent { get; set; }
    public string answers_ci { get; set; }
    public string answers_tm { get; set; }
    public string comments { get; set; }
    public DateTime created_at { get; set; }
}
