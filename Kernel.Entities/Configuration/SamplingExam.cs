/*
 * Row in tr_sampling_exams that links a sampling to an exam; id_exam is nullable, so a link can
 * have no exam.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_sampling_exams")]
public class SamplingExam
{
    [Key] public int id_sampling_exam { get; set; }
    public int id_sampling { get; set; }
    public int? id_exam { get; set; }
}
