namespace Kernel.Entities.Configuration;

/// <summary>
/// Doctor record with contact data, license, optional specialty and rate, a commercial partner flag
/// and deleted_at.
/// </summary>
public class Doctor
{
    public int id_doctor { get; set; }
    public int? id_rate { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
    public string license { get; set; }
    public int? id_specialty { get; set; }
    public bool is_commercial_partner { get; set; }
    public DateTime? deleted_at { get; set; }
}
