/*
 * Carries the exam catalogue and its analytes: exam create, update and detail models, referenced
 * exams, a CSV upload, analytes with groups and order, age and gender ranges with number and text
 * alerts, custom values, global reference values, formulas with test values and results, and
 * indications tied to an exam. Most models grow by inheritance, each step adding a key or fields
 * for display.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.Exams;

public class CreateViewModel
{
    public string name { get; set; }
    public string code { get; set; }
    public string abbreviation { get; set; }
    /// <summary>
    /// Section and external laboratory are nullable, so an exam may have neither.
    /// </summary>
    public int? id_section { get; set; }
    public int? id_external_laboratory { get; set; }
    /// <summary>
    /// The flags are non-nullable bool, so any flag a request omits binds as false.
    /// </summary>
    public bool is_simple { get; set; }
    public bool is_referenced { get; set; }
    public bool individual_sale { get; set; }
    public bool is_critic { get; set; }
    public bool is_micro { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_exam { get; set; }
}

public class ExamViewModel : UpdateViewModel
{
    public bool is_complete { get; set; }
    public string section { get; set; }
}

public class DetailViewModel : ExamViewModel
{
    /// <summary>
    /// analytes is a count here, not a list.
    /// </summary>
    public int analytes { get; set; }
}

public class ReferenceExamsModel
{
    public int id_exam { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public int? id_external_laboratory { get; set; }
}

/// <summary>
/// Adds nothing to ReferenceExamsModel, as GetExamSectionsViewModel below also adds nothing; they
/// differ only by name.
/// </summary>
public class GetReferencedExams : ReferenceExamsModel { }

public class GetExamSectionsViewModel : ReferenceExamsModel { }

public class UploadCsv
{
    /// <summary>
    /// The CSV arrives as one IFormFile from a multipart form.
    /// </summary>
    public IFormFile file { get; set; }
}

/// <summary>Kinds of analyte; micro ones serve microbiology exams.</summary>
public enum TypeAnalyte { Number = 1, Formula = 2, PrecodedText = 3, Title = 4, Comment = 5, Text = 6, Culture = 7, Antibiogram = 8 }

/// <summary>How an exam gives its reference values.</summary>
public enum ReferenceType { Ranges = 0, Global = 1 }

public class TypeAnalyteViewModel
{
    public int id_type_analyte { get; set; }
    public string name { get; set; }
    /// <summary>
    /// A flag on each type, matching the micro kinds named on TypeAnalyte.
    /// </summary>
    public bool is_micro { get; set; }
}

public class AnalyteAvailableViewModel
{
    public int id_analyte { get; set; }
    public string name { get; set; }
}

/// <summary>
/// Adds an analyte's placement in an exam: type, unit, decimals, group, order and print order,
/// flags and formula; id_unit is nullable, so an analyte may have no unit.
/// </summary>
public class AnalyesFromExamViewModel : AnalyteAvailableViewModel
{
    public int id_exam { get; set; }
    public int id_info_analyte { get; set; }
    public int id_type_analyte { get; set; }
    public int? id_unit { get; set; }
    public int decimals { get; set; }
    public string group_name { get; set; }
    public int order { get; set; }
    /// <summary>
    /// Kept apart from order, so the printed sequence can differ from the one shown.
    /// </summary>
    public int print_order { get; set; }
    public bool is_historic { get; set; }
    public bool print_chart { get; set; }
    public string formula { get; set; }
}

public class CreateOrUpdateAnalyteViewModel : AnalyesFromExamViewModel
{
    /// <summary>
    /// Both lists start empty, so a save without ranges or custom values binds as empty lists, not
    /// null.
    /// </summary>
    public List<AnalyteAgeGenderRangeViewModel> ranges { get; set; } = new();
    public List<AnalyteNumberRangeViewModel> custom_values { get; set; } = new();
}

public class GroupAnalyteViewModel
{
    public string group_name { get; set; }
    /// <summary>
    /// Not initialized, so it stays null until filled.
    /// </summary>
    public List<AnalyesFromExamViewModel> analytes { get; set; }
}

public class OrderAnalytesGroupViewModel
{
    /// <summary>
    /// One row per analyte to reorder, giving its new position and the group it sits in.
    /// </summary>
    public int id_analyte { get; set; }
    public int order { get; set; }
    public string group_name { get; set; }
}

public class AnalyteAgeGenderRangeViewModel
{
    public int id_analyte_age_gender_range { get; set; }
    public int id_analyte { get; set; }
    public int id_exam_method { get; set; }
    public int id_app_code_method { get; set; }
    /// <summary>
    /// The age bounds are plain ints named in days; gender, min, max and text are nullable, so a
    /// range need not set them all.
    /// </summary>
    public int days_from { get; set; }
    public int days_to { get; set; }
    public int? id_gender { get; set; }
    public decimal? min { get; set; }
    public decimal? max { get; set; }
    public string text { get; set; }
    public bool is_active { get; set; }
    /// <summary>
    /// Both alert lists start empty; each alert carries the key of this range.
    /// </summary>
    public List<AnalyteNumberAlertViewModel> number_alerts { get; set; } = new();
    public List<AnalyteTextAlertViewModel> text_alerts { get; set; } = new();
}

public class AnalyteNumberAlertViewModel
{
    public int id_analyte_number_alert { get; set; }
    public int id_analyte_age_gender_range { get; set; }
    /// <summary>
    /// Both bounds are nullable, so an alert may give only one side.
    /// </summary>
    public decimal? min { get; set; }
    public decimal? max { get; set; }
}

public class AnalyteTextAlertViewModel
{
    public int id_analyte_text_alert { get; set; }
    public int id_analyte_age_gender_range { get; set; }
    public string text { get; set; }
}

public class ListAnalyteTextAlerts : AnalyteTextAlertViewModel { }

public class AnalyteNumberRangeViewModel
{
    /// <summary>
    /// Custom values belong to the analyte itself: they carry id_analyte and no range key.
    /// </summary>
    public int id_analyte_number_custom_value { get; set; }
    public int id_analyte { get; set; }
    public decimal? min { get; set; }
    public decimal? max { get; set; }
    public string text { get; set; }
}

public class GlobalReferenceValeExam
{
    public int id_exam { get; set; }
    /// <summary>
    /// An int field; ReferenceType in this file numbers Ranges 0 and Global 1.
    /// </summary>
    public int id_reference_type { get; set; }
    public string global_reference_value { get; set; }
}

public class AnalyteSavePrintChart
{
    public int id_analyte { get; set; }
    /// <summary>
    /// Sets one flag of one analyte, and the other analyte fields are not carried.
    /// </summary>
    public bool print_chart { get; set; }
}

public class UpdateHistoricInAnalyte
{
    public int id_analyte { get; set; }
    /// <summary>
    /// Like AnalyteSavePrintChart, it changes one flag of one analyte.
    /// </summary>
    public bool is_historic { get; set; }
}

/// <summary>A formula over other analytes of the exam, named in brackets by id: [12] / [13].</summary>
public class ComputeViewModel
{
    public int id_analyte { get; set; }
    public int id_exam { get; set; }
    public string formula { get; set; }
}

public class TestComputeViewModel : ComputeViewModel
{
    /// <summary>
    /// Values to try the formula with, keyed by string and starting empty; for [12] / [13] fed 10
    /// and 4, the quotient works out to 2.5.
    /// </summary>
    public Dictionary<string, decimal> values { get; set; } = new();
}

public class FormulaResult
{
    /// <summary>
    /// result is nullable, so an answer can carry valid and a message with no value.
    /// </summary>
    public bool valid { get; set; }
    public string message { get; set; }
    /// <summary>
    /// Starts empty, so it is not null unless set to null.
    /// </summary>
    public List<string> variables { get; set; } = new();
    public decimal? result { get; set; }
}

public class DataAnalyteComplex : ComputeViewModel
{
    /// <summary>
    /// Not initialized, so it stays null until filled.
    /// </summary>
    public List<AnalyteAvailableViewModel> analytes { get; set; }
}

public class CreateIndicationExamViewModel
{
    public int id_exam { get; set; }
    /// <summary>
    /// Starts empty; each id ties one indication to id_exam.
    /// </summary>
    public List<int> ids_exam_indication { get; set; } = new();
}

public class ListExamIndications
{
    public int id_exam { get; set; }
    public int id_exam_indication { get; set; }
    public string name { get; set; }
}
