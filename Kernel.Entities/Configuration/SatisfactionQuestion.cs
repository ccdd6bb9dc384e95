/*
 * Satisfaction question text, which answers refer to by its id.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class SatisfactionQuestion
{
    [Key] public int id_satisfaction_question { get; set; }
    public string question { get; set; }
}
