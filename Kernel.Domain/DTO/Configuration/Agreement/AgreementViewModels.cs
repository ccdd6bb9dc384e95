/*
 * Request and response shapes for agreements and their companies. They cover create and update
 * bodies, list and detail views, price checks per exam or profile, status and credit changes,
 * company summaries, chart data, transactions and periods. Several classes extend AgreementBalance
 * from Kernel.Domain.Entities. The create, update and id-lookup shapes form one chain, each adding
 * a field.
 */
using Kernel.Domain.DTO.Configuration.AgreementTest;
using Kernel.Domain.Entities;

namespace Kernel.Domain.DTO.Configuration.Agreement;

public class CreateViewModel
{
    public int id_company { get; set; }
    public int? id_doctor { get; set; }
    public int? id_branch { get; set; }
    public int? id_commercial_line { get; set; }
    public string code { get; set; }
    public int? id_financing_methods { get; set; }
    public int? payment_periodicity { get; set; }
    public decimal credit_limit { get; set; }
    public string category { get; set; }
    /// <summary>
    /// A body that omits tests leaves this as an empty list rather than null; an explicit null in
    /// the body still replaces it.
    /// </summary>
    public List<ListAgreementTest> tests { get; set; } = new();
}

public class UpdateViewModel : CreateViewModel
{
    /// <summary>
    /// Adds only the agreement id, so an update also carries every create field.
    /// </summary>
    public int id_agreement { get; set; }
}

public class GetAgreementIdViewModel : UpdateViewModel
{
    public bool status { get; set; }
}

public class AgreementViewModel
{
    public int id_agreement { get; set; }
    public string code { get; set; }
    public int id_company { get; set; }
    public string company { get; set; }
    public bool status { get; set; }
    public string financing_method { get; set; }
    public int? payment_periodicity { get; set; }
    public decimal credit_limit { get; set; }
    public string category { get; set; }
}

/// <summary>
/// Adds an AgreementBalance named period and a credit_available amount to the listing fields.
/// </summary>
public class InformationAgreementViewModel : AgreementViewModel
{
    public AgreementBalance period { get; set; }
    public decimal credit_available { get; set; }
}

/// <summary>
/// Both id_exam and id_profile are nullable, so a row can name an exam, a profile or neither. Its
/// price, percentage and price_agreement are three separate values.
/// </summary>
public class ExamAgreementPriceViewModel
{
    public int id_agreement { get; set; }
    public int id_agreement_period { get; set; }
    public int id_agreement_test { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal price { get; set; }
    public decimal percentage { get; set; }
    public decimal price_agreement { get; set; }
}

public class ValidateAgreement : ExamAgreementPriceViewModel
{
    public bool is_valid { get; set; }
}

public class UpdateCategoryCreditAgreementViewModel
{
    public int id_agreement { get; set; }
    public string category { get; set; }
    public decimal credit_limit { get; set; }
}

public class UpdateStatusViewModel
{
    public int id_agreement { get; set; }
    public bool status { get; set; }
    /// <summary>
    /// The authorizing user's id travels with every status change, alongside the new status.
    /// </summary>
    public int id_user_authorize { get; set; }
}

public class CompaniesAgreements
{
    public int id_company { get; set; }
    public string name { get; set; }
    /// <summary>
    /// Here agreements is an int, while CompanyAgreementViewModel and GetAllAgreementsCompany use
    /// the same name for lists.
    /// </summary>
    public int agreements { get; set; }
}

public class CompanyAgreementViewModel
{
    public int id_company { get; set; }
    public string name { get; set; }
    public List<AgreementBalance> agreements { get; set; }
    public List<AgreementDetailReportTransaction> transactions { get; set; }
}

public class AgreementPendingPay : AgreementBalance
{
    public string company { get; set; }
}

/// <summary>
/// labels and values are two separate lists, and nothing in the class ties their lengths together.
/// </summary>
public class PieChartViewModel
{
    public List<string> labels { get; set; }
    public List<decimal> values { get; set; }
}

/// <summary>
/// Same shape as PieChartViewModel under a distinct name; ChartMonthlySell below does the same.
/// </summary>
public class ChartExpiredWalletViewModel : PieChartViewModel { }

public class ChartMonthlySell : PieChartViewModel { }

public class GetAllAgreementsCompany
{
    public int id_company { get; set; }
    public string name { get; set; }
    public List<AgreementViewModel> agreements { get; set; }
}

public class ReportAgreementStatus : AgreementBalance
{
    /// <summary>
    /// status is a string here, unlike the bool status in the other agreement shapes.
    /// </summary>
    public string status { get; set; }
}

public class ReturnAgreementTransaction
{
    public int id_agreement { get; set; }
    public int? id_work_order { get; set; }
    public decimal amount { get; set; }
    public string concept { get; set; }
    public int id_user { get; set; }
}

public class AgreementDetailReportTransaction
{
    public int id_agreement_transaction { get; set; }
    public int id_agreement { get; set; }
    public int id_agreement_period { get; set; }
    public int? id_work_order { get; set; }
    public string concept { get; set; }
    public decimal amount { get; set; }
    public DateTime? created_at { get; set; }
}

public class AgreementByCompany
{
    public int id_agreement { get; set; }
    public string code { get; set; }
    public bool status { get; set; }
}

/// <summary>
/// to, payment_required and payment_at are nullable, so a period can lack an end date or payment
/// data.
/// </summary>
public class PeriodsByAgreement
{
    public int id_agreement_period { get; set; }
    public int number_period { get; set; }
    public DateTime from { get; set; }
    public DateTime? to { get; set; }
    public bool? payment_required { get; set; }
    public DateTime? payment_at { get; set; }
}
