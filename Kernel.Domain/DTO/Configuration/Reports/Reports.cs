/*
 * Chart and report shapes: ApexCharts series of any element type, x/y nodes with decimal values,
 * label and count lists for popular exams, the statement request, and invoiced-versus-total test
 * figures.
 */
namespace Kernel.Domain.DTO.Configuration.Reports
{
    public class ApexChartSerieViewModel<T>
    {
        public string name { get; set; }
        public List<T> data { get; set; }
    }

    public class ApexChartSerieNodeViewModel
    {
        public string x { get; set; }
        public decimal y { get; set; }
    }

    public class ChartPopularExamsViewModel
    {
        public List<string> labels { get; set; }
        public List<int> series { get; set; }
    }

    /// <summary>A company's account statement over a period (issue dates of its work orders).</summary>
    public class GetInformationStamentTransactions
    {
        public int id_company { get; set; }
        /// <summary>
        /// The period bounds arrive as strings, not DateTime, so they must be parsed before any
        /// comparison.
        /// </summary>
        public string date_from { get; set; }
        public string date_to { get; set; }
        public bool send_email { get; set; }
    }

    public class ExamPercentageInvoiceViewModel
    {
        public int total_tests { get; set; }
        public int invoiced_tests { get; set; }
        public decimal percentage { get; set; }
        public decimal total_amount { get; set; }
        public decimal invoiced_amount { get; set; }
    }
}
