/*
 * Builds doctor models by inheritance from create to update to view; the search row holds only key
 * and name, and DoctorReportRow adds a work order count for each doctor beside the overall one in
 * DoctorInformation.
 */
namespace Kernel.Domain.DTO.Configuration.Doctors;

public class CreateViewModel
{
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
    public string license { get; set; }
    public int? id_specialty { get; set; }
    /// <summary>
    /// A non-nullable bool, so an omitted value binds as false.
    /// </summary>
    public bool is_commercial_partner { get; set; }
    public int? id_rate { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_doctor { get; set; }
}

public class DoctorViewModel : UpdateViewModel { }

public class SearchDoctorViewModel
{
    public int id_doctor { get; set; }
    public string name { get; set; }
}

public class DoctorInformation
{
    public int work_orders { get; set; }
    public List<DoctorReportRow> doctors { get; set; }
}

public class DoctorReportRow : SearchDoctorViewModel
{
    public int work_orders { get; set; }
}
