/*
 * Named return reason with four independent flags (is_sample, is_work_order, is_tracking, is_send)
 * and a deletion time; WorkOrderExam refers to it by id_return_reason.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class ReturnReason
{
    [Key] public int id_return_reason { get; set; }
    public string name { get; set; }
    public bool is_sample { get; set; }
    public bool is_work_order { get; set; }
    public bool is_tracking { get; set; }
    public bool is_send { get; set; }
    public DateTime? deleted_at { get; set; }
}
