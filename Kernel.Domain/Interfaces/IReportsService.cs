/*
 * Report data: price history series for exams, profiles and external tests, popular exam and
 * profile charts, statement detail, and invoice percentages and price sums per company. All dates
 * are strings.
 */
using Kernel.Domain.DTO.Configuration.Reports;

namespace Kernel.Domain.Interfaces
{
    public interface IReportsService
    {
        /// <summary>
        /// Returns ApexChartSerieViewModel lists. The external-test variant also takes an external
        /// laboratory id.
        /// </summary>
        Task<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>> GetExamPricesChart(int IdExam, string from, string to);
        Task<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>> GetProfilePricesChart(int idProfile, string from, string to);
        Task<List<ApexChartSerieViewModel<ApexChartSerieNodeViewModel>>> GetPricesExternalTest(int idExam, string from, string to, int id_external_laboratory);
        Task<ChartPopularExamsViewModel> GetPopularExamns(string since, string to);
        Task<ChartPopularExamsViewModel> GetPopularProfile(string since, string to);
        Task<string> DetailStaments(GetInformationStamentTransactions model);
        /// <summary>
        /// The company id is required, while the agreement, exam and profile filters are nullable.
        /// </summary>
        Task<ExamPercentageInvoiceViewModel> GetTestPercentageExamInvoice(int id_company, int? id_agreement, string from, string to, int? id_exam, int? id_profile);
        Task<ExamPercentageInvoiceViewModel> GetTestSumPrice(int id_company, int? id_agreement, string from, string to, int? id_exam, int? id_profile);
    }
}
