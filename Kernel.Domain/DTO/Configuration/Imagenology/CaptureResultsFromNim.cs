/*
 * Carries a result text for id_exam together with a nim string.
 */
namespace Kernel.Domain.DTO.Configuration.Imagenology;

public class CaptureResultsFromNim
{
    public string nim { get; set; }
    public int id_exam { get; set; }
    public string result { get; set; }
}
