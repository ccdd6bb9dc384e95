/*
 * Company client record: code, name, rfc, contact data, client type, optional rate and turn, a
 * login name with stored hash and salt bytes, images and timestamps.
 */
namespace Kernel.Entities.Configuration;

public class Company
{
    public int id_company { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public int? id_rate { get; set; }
    public string email { get; set; }
    public string rfc { get; set; }
    public string phone { get; set; }
    public string address { get; set; }
    /// <summary>
    /// An int code for the client type, stored as given.
    /// </summary>
    public int type_client { get; set; }
    /// <summary>
    /// Matches the id_company_turn key name of CompanyTurn; nullable, so a company may have none.
    /// </summary>
    public int? id_company_turn { get; set; }
    public string username { get; set; }
    /// <summary>
    /// password_hash and password_salt are byte arrays, not strings, stored side by side with
    /// username.
    /// </summary>
    public byte[] password_hash { get; set; }
    public byte[] password_salt { get; set; }
    public string logo { get; set; }
    public string image { get; set; }
    public DateTime created_at { get; set; }
    public DateTime? deleted_at { get; set; }
}
