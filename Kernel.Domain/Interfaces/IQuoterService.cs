/*
 * Quotes: create with the user id, update, list, delete a quote or one quoted test, build a PDF,
 * load tests by quote code, search, and report between date strings.
 */
using Kernel.Domain.DTO.Configuration.Quoter;

namespace Kernel.Domain.Interfaces
{
    public interface IQuoterService
    {
        Task<object> Create(CreateViewModel model, int userId);
        Task Update(UpdateViewModel model);
        Task<List<ListQuoterViewModel>> List();
        Task Delete(int id_quoter);
        /// <summary>
        /// id_quoter is optional and defaults to null.
        /// </summary>
        Task DeleteQuoterTest(int id_quoter_test, int? id_quoter = null);
        Task<string> CreatePdfQuoter(GetQuoterModel model);
        Task<ListTestByWorkOrder> ListTestWorkOrder(string code_quoter, int id_branch, int id_commercial_line, int id_client, int id_company);
        Task<List<ListQuoterViewModel>> FindQuoter(int id_branch, int id_commercial_line, string code_or_name, string date);
        Task<QuoterInformation> ReportQuoter(string date_ini, string date_end);
    }
}
