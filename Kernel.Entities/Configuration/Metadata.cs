/*
 * Record holding a uuid, issuer and receiver rfc and names, issue date, amount, type, a status
 * flag and an optional cancellation date.
 */
namespace Kernel.Entities.Configuration;

public class Metadata
{
    public int id_metadata { get; set; }
    public string uuid { get; set; }
    public string rfc_issuer { get; set; }
    public string name_issuer { get; set; }
    public string rfc_receiver { get; set; }
    public string name_receiver { get; set; }
    public DateTime date_issue { get; set; }
    public decimal amount { get; set; }
    public string type { get; set; }
    public bool status { get; set; }
    /// <summary>
    /// Nullable, stored beside the non-null status flag.
    /// </summary>
    public DateTime? date_cancellation { get; set; }
}
