/*
 * Sample collection shapes keyed by nim: starting a sampling, answering a step, signing off the
 * taken exams and updating comments. List rows cover consent records, exams pending collection,
 * exams pending sending and their reception tracking.
 */
namespace Kernel.Domain.DTO.Configuration.Sample;

public class SamplingNewViewModel
{
    public string nim { get; set; }
}

/// <summary>Answers of a step of the sample (consent or TM questionnaire), as the client writes them.</summary>
public class SampleQuestionViewModel
{
    public string nim { get; set; }
    public string answers { get; set; }
    public bool consent { get; set; }
}

/// <summary>The sign-off: the exams of the order whose specimen was taken.</summary>
public class SampleEndViewModel
{
    public string nim { get; set; }
    /// <summary>
    /// id_work_order_exams starts empty, so a sign-off without it names no exams instead of being
    /// null.
    /// </summary>
    public List<int> id_work_order_exams { get; set; } = new();
}

public class SampleUpdateData
{
    public string nim { get; set; }
    public string comments { get; set; }
}

public class ListConsentInformedSample
{
    public int id_patient_sample_collection { get; set; }
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public string name_patient { get; set; }
    public bool consent { get; set; }
    public int status { get; set; }
    public string comments { get; set; }
    public DateTime created_at { get; set; }
}

public class ListPendingSample
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    /// <summary>
    /// taken marks whether this exam's specimen has been collected.
    /// </summary>
    public bool taken { get; set; }
}

public class ListPendingSend
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public bool check_specimen { get; set; }
    public DateTime? date_check_specimen { get; set; }
}

public class ListTrackinReception : ListPendingSend
{
    /// <summary>
    /// is_accepted is nullable, giving three states: not set, accepted or refused. return_reason
    /// and date_tracking are optional text and date beside it.
    /// </summary>
    public bool? is_accepted { get; set; }
    public DateTime? date_tracking { get; set; }
    public string return_reason { get; set; }
}
