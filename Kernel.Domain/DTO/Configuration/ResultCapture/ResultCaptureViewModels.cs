/*
 * Result capture shapes. A capture request names a work order by nim, optionally narrowed to one
 * section. The reply lists its exams and, for each, its analytes with value, range, flags and
 * validation state. SaveCapture sends one exam's analytes back, while saveCaptureImagenology
 * carries comments and an uploaded file instead. The release types name what to validate or
 * release and report which ids were released or left pending.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.ResultCapture;

public class CaptureFromNimModel
{
    public string nim { get; set; }
    public int? id_section { get; set; }
}

public class CaptureResultViewModel
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int id_patient { get; set; }
    public List<ExamCapture> exams { get; set; }
}

public class ExamCapture
{
    public int id_work_order_exam { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public int? id_estatus_exam { get; set; }
    public int? id_mic_bacterium { get; set; }
    public List<ItemAnalyteCapture> analytes { get; set; }
}

public class ItemAnalyteCapture
{
    public int id_work_order_exam_analyte { get; set; }
    public int id_analyte { get; set; }
    public string name { get; set; }
    public int id_type_analyte { get; set; }
    /// <summary>
    /// number, text and id_precoded_text are separate nullable slots, so one analyte row can hold a
    /// numeric value, free text and a chosen precoded text side by side.
    /// </summary>
    public float? number { get; set; }
    public string text { get; set; }
    public int? id_precoded_text { get; set; }
    public string comment { get; set; }
    /// <summary>
    /// min and max are nullable, so a range may be open on either side or missing entirely.
    /// </summary>
    public decimal? min { get; set; }
    public decimal? max { get; set; }
    public bool out_of_range { get; set; }
    public bool critical { get; set; }
    public bool validated { get; set; }
}

public class SaveCapture
{
    public int id_work_order_exam { get; set; }
    public int? id_mic_bacterium { get; set; }
    /// <summary>
    /// analytes starts empty, so a save that leaves them out carries an empty list rather than
    /// null.
    /// </summary>
    public List<ItemAnalyteCapture> analytes { get; set; } = new();
}

public class saveCaptureImagenology
{
    public int id_work_order_exam { get; set; }
    public string comments { get; set; }
    public IFormFile file { get; set; }
}

public class PrecodedTextCapture
{
    public int id_precoded_text { get; set; }
    public string text { get; set; }
}

public class AnalytesCaptureComments
{
    public int id_work_order_exam_analyte { get; set; }
    public string comment { get; set; }
}

/// <summary>What to validate or release: an analyte, an exam, a profile of a work order.</summary>
public class ReleaseExam
{
    /// <summary>
    /// All three ids are plain ints, so any id left out of the request arrives as 0.
    /// </summary>
    public int id_work_order_exam { get; set; }
    public int id_work_order_exam_analyte { get; set; }
    public int id_work_order_profile { get; set; }
}

public class ReleaseWorkOrder
{
    public int id_work_order { get; set; }
}

public class DataReleaseWorkOrder
{
    public List<int> released { get; set; } = new();
    public List<int> pending { get; set; } = new();
}

public class ValidReleaseExamModel
{
    public int id_exam { get; set; }
    public bool valid { get; set; }
    public string message { get; set; }
}

public class CharthistoricAnalitValues
{
    public int id_analyte { get; set; }
    public string name { get; set; }
    public List<string> labels { get; set; }
    /// <summary>
    /// values holds nullable floats, so an entry can be null where there is no numeric result.
    /// </summary>
    public List<float?> values { get; set; }
}
