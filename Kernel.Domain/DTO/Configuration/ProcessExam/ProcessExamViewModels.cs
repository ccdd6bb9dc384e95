namespace Kernel.Domain.DTO.Configuration.ProcessExam;

// Work orders made between two dates, optionally of one branch and with an exam in one status.
public class GetListNim
{
    public DateTime date_from { get; set; }
    public DateTime date_to { get; set; }
    public int? id_branch { get; set; }
    public int? id_estatus_exam { get; set; }
}

public class DataFromRangeNim2
{
    public string nim_from { get; set; }
    public string nim_to { get; set; }
}

public class ResultWorkOrders
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int id_patient { get; set; }
    public string patient { get; set; }
    public DateTime created_at { get; set; }
    public int exams { get; set; }
    public int validated { get; set; }
    public int released { get; set; }
}

// A profile of the work order with its exams, or an exam outside any profile (id_work_order_profile null).
public class ListProfilesAndExams
{
    public int? id_work_order_profile { get; set; }
    public string name { get; set; }
    public List<ExamToProcess> exams { get; set; }
}

public class ExamToProcess
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public int? id_estatus_exam { get; set; }
}

public class ListRemoveValidation
{
    public int id_work_order_exam { get; set; }
}
