/*
 * App code rows with their analyte, and a nim plus machine model request whose derived shape adds
 * a patient id and a list of codes.
 */
namespace Kernel.Domain.DTO.Apis.AppCodesApi;

public class AppCodesInterfaz
{
    public int id_app_code { get; set; }
    public string code { get; set; }
    public int id_info_analyte { get; set; }
    public string analyte { get; set; }
}

public class ModelAppCodeByNim
{
    public string nim { get; set; }
    public int id_machine_model { get; set; }
}

public class ResponseViewAppCodePatient : ModelAppCodeByNim
{
    public int id_patient { get; set; }
    public List<string> codes { get; set; }
}
