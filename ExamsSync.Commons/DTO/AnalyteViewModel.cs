/*
 * Carries three untyped values; object properties accept any deserialized shape.
 */
namespace ExamsSync.Commons.DTO;
public class AnalyteViewModel
{
    public object app_code { get; set; }
    public object resultado { get; set; }
    public object unidad { get; set; }
}
