/*
 * Specimen reception shapes keyed by nim. The response carries the work order with patient data
 * and its exams, each tagged with profile, specimen check and acceptance. The request types check
 * specimens or accept or refuse exams one by one, by nim and exam, or for the whole order.
 */
namespace Kernel.Domain.DTO.Configuration.Sass;

public class DataModel
{
    public string nim { get; set; }
}

public class ListExamAndProfile
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public int? id_profile { get; set; }
    public string profile { get; set; }
    public bool check_specimen { get; set; }
    public bool? is_accepted { get; set; }
}

public class ResponseViewModel
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int id_patient { get; set; }
    public string name_patient { get; set; }
    public DateTime birthday { get; set; }
    public int id_gender { get; set; }
    public bool is_micro { get; set; }
    public List<ListExamAndProfile> exams { get; set; }
}

public class ResponsePatientSample : ResponseViewModel
{
    /// <summary>
    /// id_patient_sample_collection and status are nullable, so the patient's collection record may
    /// be absent.
    /// </summary>
    public int? id_patient_sample_collection { get; set; }
    public int? status { get; set; }
    public bool consent { get; set; }
}

public class ListCheckSpecimen
{
    public int id_work_order_exam { get; set; }
    public bool check_specimen { get; set; }
}

public class ListAcceptRefused
{
    public int id_work_order_exam { get; set; }
    public bool is_accepted { get; set; }
    /// <summary>
    /// id_return_reason is nullable here, so an acceptance needs no reason. ListAcceptRefused2 and
    /// CreateViewRefusedGlobal take it as a plain int.
    /// </summary>
    public int? id_return_reason { get; set; }
}

public class ListAcceptRefused2
{
    public string nim { get; set; }
    public int id_exam { get; set; }
    public int id_return_reason { get; set; }
}

public class CreateViewRefusedGlobal
{
    public int id_work_order { get; set; }
    public int id_return_reason { get; set; }
    public string comments { get; set; }
}

public class ListMicDetail
{
    public string nim { get; set; }
    public int id_exam { get; set; }
}
