/*
 * Carries metadata queries and results: the RFC and period to fetch, a search with text, type and
 * status filters, one row per UUID with issuer, receiver, amount, type and state, and totals for
 * indicators split by active and cancelled.
 */
namespace Kernel.Domain.DTO.Configuration.Metadata
{
    /// <summary>Period (issue dates) and RFC whose metadata is fetched from the outside source.</summary>
    public class MetadataViewModel
    {
        public string rfc { get; set; }
        /// <summary>
        /// Dates are strings here, unlike the DateTime fields of the list rows.
        /// </summary>
        public string date_from { get; set; }
        public string date_to { get; set; }
    }

    public class SearchMetadataViewModel : MetadataViewModel
    {
        public string search { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Nullable, unlike the bool status on each row.
        /// </summary>
        public bool? status { get; set; }
    }

    public class ListMetadataViewModel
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
        /// Nullable, so a row may have no cancellation date.
        /// </summary>
        public DateTime? date_cancellation { get; set; }
    }

    public class IndicatorsViewModel
    {
        public int total { get; set; }
        public int active { get; set; }
        public int cancelled { get; set; }
        /// <summary>
        /// Amounts are decimal beside the int counts above them.
        /// </summary>
        public decimal amount_active { get; set; }
        public decimal amount_cancelled { get; set; }
    }
}
