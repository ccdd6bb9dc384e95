/*
 * Result views for printing: a work order's nim and patient, its exams and each exam's analytes,
 * plus the nim and password pairs used to hand out results, either for a whole order or for a list
 * of exam ids.
 */
namespace Kernel.Domain.DTO.Configuration.PrintResultCaptures;

public class MedicalResultsView
{
    public string nim { get; set; }
    public string patient { get; set; }
    public DateTime created_at { get; set; }
    public List<ExamResultView> exams { get; set; }
}

public class ExamResultView
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public List<AnalyteResultView> analytes { get; set; }
}

public class AnalyteResultView
{
    public string name { get; set; }
    public float? number { get; set; }
    public string text { get; set; }
    public bool validated { get; set; }
    /// <summary>
    /// Text wins over number. With text "Negative" and number 3 the result is "Negative". With text
    /// null and number 7 it is "7", formatted by ToString in the current culture. If both are null,
    /// the result is null.
    /// </summary>
    public string result => text ?? number?.ToString();
}

public class NimAndPasswordView
{
    public string nim { get; set; }
    public string password { get; set; }
    public int type { get; set; }
    public string doctor { get; set; }
}

public class NimAndPasswordSendByExam
{
    public string nim { get; set; }
    public string doctor { get; set; }
    public List<int> lista_exames { get; set; }
}

public class NimAndPasswordViewByExam
{
    public string nim { get; set; }
    public string password { get; set; }
    public int type { get; set; }
    public List<int> lista_exames { get; set; }
    public bool letter { get; set; }
}
