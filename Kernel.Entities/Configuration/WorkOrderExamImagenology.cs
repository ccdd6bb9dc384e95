/*
 * Imaging result for one work order exam: file name, comments, result text, the capturing user,
 * and an optional releasing user and release time.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderExamImagenology
{
    public int id_work_order_exam_imagenology { get; set; }
    public int id_work_order_exam { get; set; }
    public string file_name { get; set; }
    public string comments { get; set; }
    public int id_user { get; set; }
    public string result { get; set; }
    public int? id_user_release { get; set; }
    public DateTime? released_at { get; set; }
}
