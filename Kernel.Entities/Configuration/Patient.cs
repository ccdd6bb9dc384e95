/*
 * Patient row with personal, contact and tax fields, an optional rate, a membership flag with an
 * optional end date, a unique_uuid string, and creation and deletion times.
 */
namespace Kernel.Entities.Configuration;

public class Patient
{
    public int id_patient { get; set; }
    public DateTime birthday { get; set; }
    public int id_gender { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    /// <summary>
    /// Nullable, so a patient can exist without a rate.
    /// </summary>
    public int? id_rate { get; set; }
    public string paternal_surname { get; set; }
    public string maternal_surname { get; set; }
    public string curp { get; set; }
    public string phone { get; set; }
    public string rfc { get; set; }
    public string business_name { get; set; }
    public string tax_regime { get; set; }
    public string cp { get; set; }
    public string file { get; set; }
    public bool membership { get; set; }
    public DateTime? membership_until { get; set; }
    public string unique_uuid { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}
