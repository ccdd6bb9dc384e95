/*
 * Quote header with code, name, email, optional sampling date, decimal total, creating user and
 * time; detail, sample type and Sampling rows link to it.
 */
namespace Kernel.Entities.Configuration.Micro;

public class QuoterDeterminations
{
    public int id_quoter_determination { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public DateTime? date_sampling { get; set; }
    /// <summary>
    /// Stored as given; this class does not derive it from the detail rows.
    /// </summary>
    public decimal total { get; set; }
    public int id_user { get; set; }
    public DateTime created_at { get; set; }
}
