/*
 * Text answer to one satisfaction question, tied to a work order only when id_work_order is set,
 * with its creation time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class SatisfactionAnswer
{
    [Key] public int id_satisfaction_answer { get; set; }
    public int id_satisfaction_question { get; set; }
    public int? id_work_order { get; set; }
    public string answer { get; set; }
    public DateTime created_at { get; set; }
}
