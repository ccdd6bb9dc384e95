namespace Kernel.Domain.DTO.Configuration.WorkOrderExams;

/// <summary>The bacterium results captured for a work order exam (all of them when id_mic_bacterium is null).</summary>
public class WorkOrderExamBacterium
{
    public int id_work_order_exam { get; set; }
    public int? id_mic_bacterium { get; set; }
}
