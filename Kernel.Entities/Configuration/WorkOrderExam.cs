/*
 * Exam on a work order with its price, status and method ids, an urgency flag, specimen check and
 * acceptance data, a tracking date and an optional return reason, and an optional link to a work
 * order profile.
 */
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

public class WorkOrderExam
{
    public int id_work_order_exam { get; set; }
    public int id_work_order { get; set; }
    public int id_exam { get; set; }
    public int? id_estatus_exam { get; set; }
    public int? id_exam_method { get; set; }
    /// <summary>
    /// ForeignKey names id_exam as the key behind this navigation, so the Exam loaded here is the
    /// one whose key equals id_exam.
    /// </summary>
    [ForeignKey("id_exam")] public Exam exam { get; set; }
    public decimal price { get; set; }
    public int? id_work_order_profile { get; set; }
    public bool is_urgent { get; set; }
    public bool check_specimen { get; set; }
    public DateTime? date_check_specimen { get; set; }
    public bool? is_accepted { get; set; }
    public DateTime? date_tracking { get; set; }
    public int? id_return_reason { get; set; }
}
