/*
 * Patient request and response shapes. The chain CreateViewModel, UpdateViewModel,
 * PatientViewModel, FindPatientViewModel adds id_patient, then membership and unique_uuid, then
 * tax data and a file name as text. The short, search, filter and tax types stand on their own.
 * CreateViewModel and UpdateViewModel share their names with types in other namespaces, so code
 * that imports two of those namespaces must qualify them.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.Patients;

public class CreateViewModel
{
    public string name { get; set; }
    public string paternal_surname { get; set; }
    public string maternal_surname { get; set; }
    public DateTime birthday { get; set; }
    public int id_gender { get; set; }
    public string curp { get; set; }
    public string phone { get; set; }
    public string email { get; set; }
    /// <summary>
    /// membership_until and id_rate are nullable, so a patient can be sent with no membership end
    /// and no rate.
    /// </summary>
    public DateTime? membership_until { get; set; }
    public int? id_rate { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_patient { get; set; }
}

public class PatientViewModel : UpdateViewModel
{
    public bool membership { get; set; }
    public string unique_uuid { get; set; }
}

public class FindPatientViewModel : PatientViewModel
{
    public string rfc { get; set; }
    public string business_name { get; set; }
    public string tax_regime { get; set; }
    public string cp { get; set; }
    /// <summary>
    /// Here file is a string, not the IFormFile upload taken by UpdateShortViewModel.
    /// </summary>
    public string file { get; set; }
}

public class SearchPatientViewModel
{
    public int id_patient { get; set; }
    public string name { get; set; }
    public string curp { get; set; }
    public DateTime birthday { get; set; }
}

/// <summary>The short form: contact data and, optionally, a file kept under Storage/Patients.</summary>
public class UpdateShortViewModel
{
    public int id_patient { get; set; }
    public string phone { get; set; }
    public string email { get; set; }
    public IFormFile file { get; set; }
}

public class FilterPatientViewModel
{
    public string name { get; set; }
    public int? id_gender { get; set; }
    /// <summary>
    /// The age bounds, gender and membership are nullable, so a filter can leave any of them out.
    /// </summary>
    public int? min_age { get; set; }
    public int? max_age { get; set; }
    public bool? membership { get; set; }
}

public class UpdateTaxDataModel
{
    public int id_patient { get; set; }
    public string rfc { get; set; }
    public string business_name { get; set; }
    public string tax_regime { get; set; }
    public string cp { get; set; }
}
