/*
 * Agreement operations: create or update, status and credit-limit changes, and deletion of
 * agreements, their tests and test ranges. It also covers price lookups for an exam or profile,
 * listings per company and per agreement period, pending payments, and chart and report data.
 * Every method returns a Task.
 */
using Kernel.Domain.DTO.Configuration.Agreement;
using Kernel.Domain.DTO.Configuration.AgreementTest;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IAgreementService
    {
        Task CreateOrUpdate(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_agreement);
        Task<List<AgreementViewModel>> List();
        Task<GetAgreementIdViewModel> GetInformationAgreementById(int id_agreement);
        /// <summary>
        /// Pages through one agreement's tests for a branch and commercial line using the given
        /// pagination utility. The search text is nullable.
        /// </summary>
        Task<PageResult<ListAgreementTest>> GetAgreementById(IPaginationUtility pagination, int id_agreement, int id_branch, int id_commercial_line, string? search);
        Task<InformationAgreementViewModel> GetInformationAgreement(int id_agreement);
        /// <summary>
        /// GetInformationProfile below has the same shape but takes a profile id. In both, company
        /// and doctor are nullable.
        /// </summary>
        Task<ExamAgreementPriceViewModel> GetInformationExam(int id_exam, int id_branch, int id_commercial_line, int? id_company, int? id_doctor);
        Task<ExamAgreementPriceViewModel> GetInformationProfile(int id_profile, int id_branch, int id_commercial_line, int? id_company, int? id_doctor);
        Task UpdateCategoryLimitCreditAgreement(UpdateCategoryCreditAgreementViewModel model);
        Task UpdateStatus(UpdateStatusViewModel model);
        Task DeleteTest(int id_agreement_test);
        Task DeleteTestRange(int id_agreement_test_range);
        /// <summary>
        /// examProfile is a plain int paired with a type string.
        /// </summary>
        Task<ValidateAgreement> GetInformationAgreementFromCompany(int id_company, int examProfile, string type);
        Task<List<CompaniesAgreements>> ListClientsAgreements();
        Task<CompanyAgreementViewModel> ListAgreementsFromCompany(int id_company);
        /// <summary>
        /// Returns a CompanyAgreementViewModel, the same type ListAgreementsFromCompany returns.
        /// The two booleans are passed in alongside the agreement and period number.
        /// </summary>
        Task<CompanyAgreementViewModel> UpdateFromPeriod(int id_agreement, int number_period, bool discounts_only, bool with_transactions);
        Task<List<AgreementPendingPay>> ListAgreementsPendingPay();
        Task<ChartExpiredWalletViewModel> GetExpiredWallet();
        Task<ChartMonthlySell> GetMonthlySales();
        Task<PieChartViewModel> GetPieExpiredClient();
        Task<GetAllAgreementsCompany> GetAllAgreementsByCompany(int id_company);
        Task<List<ReportAgreementStatus>> GetReportAgreementStatus(int id_company);
        Task CreateReturnTransaction(ReturnAgreementTransaction model);
        Task<List<AgreementDetailReportTransaction>> GetAgreementDetailReportTransaction(int id_company);
        Task<List<AgreementByCompany>> ListAgreementByCompany(int id_company);
        Task<List<PeriodsByAgreement>> ListPeriodsByAgreement(int id_agreement);
    }
}
