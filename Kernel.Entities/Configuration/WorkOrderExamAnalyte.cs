/*
 * Analyte result under one WorkOrderExamResult. It holds a nullable float number and a text, the
 * analyte, method, app code, range and alert ids, an optional precoded text, who captured and who
 * validated it and when, curve and interface flags, a string of text alert ids and a comment.
 */
namespace Kernel.Entities.Configuration;

public class WorkOrderExamAnalyte
{
    public int id_work_order_exam_analyte { get; set; }
    public int id_work_order_exam_result { get; set; }
    public int id_analyte { get; set; }
    public int id_method { get; set; }
    public int id_app_code_or_method_exam { get; set; }
    public int id_analyte_age_gender_range { get; set; }
    public int id_analyte_number_alert { get; set; }
    public int? id_user { get; set; }
    public int? id_precoded_text { get; set; }
    public int? id_user_validation { get; set; }
    public DateTime? date_validation { get; set; }
    public bool is_curve { get; set; }
    public bool is_interface { get; set; }
    public float? number { get; set; }
    public string text { get; set; }
    public string ids_analyte_text_alerts { get; set; }
    public string comment { get; set; }
}
