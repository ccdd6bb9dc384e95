/*
 * Join row in tr_profile_exams that puts one exam in one profile, so a profile with several exams
 * has several rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Kernel.Entities.Configuration;

[Table("tr_profile_exams")]
public class ProfileExam
{
    [Key] public int id_profile_exam { get; set; }
    public int id_profile { get; set; }
    public int id_exam { get; set; }
}
