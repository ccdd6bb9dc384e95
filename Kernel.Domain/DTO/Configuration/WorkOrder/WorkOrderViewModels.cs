/*
 * Request, listing and report shapes for work orders. A new order arrives as patient, branch,
 * doctors, tests and payments. Most listings reuse one flat order row, ListFilterWorkOrder, under
 * other names, and the detail view extends it with tests, payments and doctors. Smaller models
 * cover specimen checks, discounts, cancellations, devolutions, cash cuts, dashboards and historic
 * totals.
 */
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.WorkOrder;

/// <summary>An exam (id_exam) or a profile (id_profile) of an order, with its discount (percent).</summary>
public class ExamProfileViewModel
{
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public bool is_urgent { get; set; }
    /// <summary>
    /// discount is a float while price is a decimal, so C# needs an explicit cast before the two
    /// can be combined.
    /// </summary>
    public float discount { get; set; }
    public decimal price { get; set; }
}

public class PaymentViewModel
{
    public int id_pay_method { get; set; }
    public decimal amount { get; set; }
    public DateTime created_at { get; set; }
}

/// <summary>
/// The three lists start empty, so a body that omits doctors, tests or payments yields empty lists
/// rather than null.
/// </summary>
public class CreateViewModel
{
    public int id_patient { get; set; }
    public int id_branch { get; set; }
    public int? id_company { get; set; }
    public int? id_agreement { get; set; }
    public int id_commercial_line { get; set; }
    public int? id_work_order_priority { get; set; }
    public string observations { get; set; }
    public List<int> id_doctors { get; set; } = new();
    public List<ExamProfileViewModel> tests { get; set; } = new();
    public List<PaymentViewModel> payments { get; set; } = new();
}

/// <summary>
/// Adds no members and is exactly CreateViewModel under another type name.
/// </summary>
public class CreateMicroModel : CreateViewModel { }

public class ResultViewModel
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public string password { get; set; }
    public decimal total { get; set; }
    public decimal balance { get; set; }
}

/// <summary>
/// Flat order row shared by the listing types below. A change here changes every subclass.
/// </summary>
public class ListFilterWorkOrder
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int id_patient { get; set; }
    public string name_patient { get; set; }
    public int id_branch { get; set; }
    public int? id_company { get; set; }
    public int id_commercial_line { get; set; }
    public int id_user { get; set; }
    public int id_estatus_order { get; set; }
    public bool is_micro { get; set; }
    public DateTime created_at { get; set; }
    public decimal subtotal { get; set; }
    public decimal discount { get; set; }
    public decimal total { get; set; }
    public decimal paid { get; set; }
    public decimal balance { get; set; }
    public string observations { get; set; }
    public string comments { get; set; }
}

/// <summary>
/// These five add nothing and are ListFilterWorkOrder under separate names.
/// </summary>
public class WorkOrderViewModel : ListFilterWorkOrder { }
public class ListWorkOrderByCompany : ListFilterWorkOrder { }
public class ListPendingWorkOrder : ListFilterWorkOrder { }
public class WorkOrderInvoiceViewModel : ListFilterWorkOrder { }
public class ListPendingCredit : ListFilterWorkOrder { }
/// <summary>
/// Adds only a count of pending exams.
/// </summary>
public class ListNimNotValidation : ListFilterWorkOrder { public int pending_exams { get; set; } }

/// <summary>
/// Unlike CreateViewModel, these lists have no initializer and stay null until filled.
/// </summary>
public class ViewDetailWorkOrder : ListFilterWorkOrder
{
    public List<ListTestWorkOrder> tests { get; set; }
    public List<PaymentViewModel> payments { get; set; }
    public List<WorkOrderDoctorViewModel> doctors { get; set; }
    public decimal devolutions { get; set; }
}

public class WorkOrderDoctorViewModel
{
    public int id_work_order_doctor { get; set; }
    public int id_doctor { get; set; }
    public string name { get; set; }
}

/// <summary>
/// Exam and profile ids are both nullable, so one row type carries either an exam or a profile, and
/// readers must check which pair is set.
/// </summary>
public class ListTestWorkOrder
{
    public int? id_work_order_exam { get; set; }
    public int? id_work_order_profile { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
    public bool is_urgent { get; set; }
    public int? id_estatus_exam { get; set; }
    public bool validated { get; set; }
}

/// <summary>
/// Adds no members to ListTestWorkOrder.
/// </summary>
public class ListExamProfileStatusView : ListTestWorkOrder { }

public class ListDetailWorkOrderTest : ListTestWorkOrder
{
    public string section { get; set; }
    public bool check_specimen { get; set; }
    /// <summary>
    /// is_accepted is nullable, so null is a third state distinct from false.
    /// </summary>
    public bool? is_accepted { get; set; }
    public bool critic { get; set; }
}

/// <summary>
/// The ids here are non-nullable, but the section and check date may be null.
/// </summary>
public class ExamSpecimenCheck
{
    public int id_work_order_exam { get; set; }
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public string name_patient { get; set; }
    public int id_exam { get; set; }
    public string name { get; set; }
    public int? id_section { get; set; }
    public bool check_specimen { get; set; }
    public DateTime? date_check_specimen { get; set; }
}

/// <summary>
/// A range of nim values given by its two ends as strings.
/// </summary>
public class DataFromRangeNim
{
    public string nim_start { get; set; }
    public string nim_end { get; set; }
}

public class WorkOrderCheckSpecimenViewModel
{
    public int id_work_order_exam { get; set; }
    public bool check_specimen { get; set; }
}

/// <summary>
/// An order is looked up by either its id or its nim. The id is nullable, so it can be left out.
/// </summary>
public class GetInformationWorkOrder
{
    public int? id_work_order { get; set; }
    public string nim { get; set; }
}

/// <summary>
/// percentage is a float, while price and amount are decimals.
/// </summary>
public class DetailDiscount
{
    public int id_work_order { get; set; }
    public string nim { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public decimal price { get; set; }
    public float percentage { get; set; }
    public decimal amount { get; set; }
    public DateTime created_at { get; set; }
}

public class DetailUrgentCriticTest
{
    public int work_orders { get; set; }
    public int urgent_tests { get; set; }
    public int critic_tests { get; set; }
    public int urgent_work_orders { get; set; }
    public int critic_work_orders { get; set; }
}

/// <summary>
/// All three chart lists start empty.
/// </summary>
public class ChartWorkOrderUrgentCriticModel
{
    public List<string> labels { get; set; } = new();
    public List<int> urgent { get; set; } = new();
    public List<int> critic { get; set; } = new();
}

public class WorkOrderComments
{
    public int id_work_order { get; set; }
    public string comments { get; set; }
}

public class LiquidedWorkOrderView
{
    public int id_work_order { get; set; }
    public int id_pay_method { get; set; }
    public int id_user { get; set; }
}

public class CancelWorkOrderView
{
    public int id_work_order { get; set; }
    public string reason { get; set; }
    public int id_user { get; set; }
}

public class WorkOrderSaveDevolution
{
    public int id_work_order { get; set; }
    public decimal amount { get; set; }
    public string reason { get; set; }
    public int id_user { get; set; }
}

public class AmountPayMethod
{
    public int id_pay_method { get; set; }
    public string name { get; set; }
    public decimal amount { get; set; }
}

/// <summary>
/// The payments breakdown by pay method has no initializer and stays null until set.
/// </summary>
public class WorkOrderCut
{
    public int work_orders { get; set; }
    public decimal total { get; set; }
    public decimal paid { get; set; }
    public decimal devolutions { get; set; }
    public decimal pending { get; set; }
    public List<AmountPayMethod> payments { get; set; }
}

/// <summary>
/// The uploaded files are bound from a multipart request as ASP.NET Core IFormFile instances.
/// </summary>
public class FilesPatientViewModel
{
    public List<IFormFile> files { get; set; }
}

/// <summary>
/// The list element type is ListFilterWorkOrder, so instances of any of its subclasses fit.
/// </summary>
public class WorkOrderDashboard
{
    public int work_orders { get; set; }
    public int cancelled { get; set; }
    public decimal total { get; set; }
    public decimal paid { get; set; }
    public decimal pending { get; set; }
    public List<ListFilterWorkOrder> list { get; set; }
}

public class Bi
{
    public int id_pbi_report { get; set; }
    public string name { get; set; }
    public string url { get; set; }
}

public class ListGlobal
{
    public int id_branch { get; set; }
    public int work_orders { get; set; }
    public decimal total { get; set; }
    public decimal paid { get; set; }
    public decimal devolutions { get; set; }
}

/// <summary>
/// The cut totals plus the user the search is for.
/// </summary>
public class ListGlobalSearch : WorkOrderCut
{
    public int id_user { get; set; }
}

/// <summary>
/// Both dates come in as unparsed strings.
/// </summary>
public class GetListHistoric
{
    public string date_from { get; set; }
    public string date_to { get; set; }
}

public class ListHistoricGlobal
{
    public DateTime date { get; set; }
    public int payments { get; set; }
    public decimal amount { get; set; }
    public decimal devolutions { get; set; }
}

public class WorkOrderCashCredit
{
    public decimal cash { get; set; }
    public decimal credit { get; set; }
    public decimal total { get; set; }
}

public class UsersViewModel
{
    public int id_user { get; set; }
    public string username { get; set; }
    public string name { get; set; }
}
