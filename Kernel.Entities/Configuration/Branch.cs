/*
 * Entity for a branch: state and municipality ids, postal code, contact data, responsible person,
 * image strings, and optional rate and commercial line links.
 */
namespace Kernel.Entities.Configuration;

public class Branch
{
    public int id_branch { get; set; }
    public int? id_helen_branch { get; set; }
    public int id_state { get; set; }
    public int id_municipality { get; set; }
    /// <summary>
    /// cp is an int, so any leading zero in a code is not kept; CompanyBusinessName stores its cp
    /// as a string.
    /// </summary>
    public int cp { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public string number_phone { get; set; }
    public string email { get; set; }
    public string address { get; set; }
    public string colony { get; set; }
    public string name_responsible { get; set; }
    public string certificate { get; set; }
    public string image_firm { get; set; }
    public string background_image { get; set; }
    public string url { get; set; }
    public string logo { get; set; }
    /// <summary>
    /// Plain bool flag, stored as given.
    /// </summary>
    public bool toma { get; set; }
    public DateTime? deleted_at { get; set; }
    public int? id_rate { get; set; }
    /// <summary>
    /// Matches the id_commercial_line key name of CommercialLine; nullable, so a branch may have
    /// none.
    /// </summary>
    public int? id_commercial_line { get; set; }
}
