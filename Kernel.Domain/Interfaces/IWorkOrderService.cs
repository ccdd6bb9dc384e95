/*
 * Declares the work order service for the whole life of an order. It covers creating and updating
 * orders, searching and listing them by dates, NIM, patient, company or branch, and specimen
 * checks. It also covers reprints and downloads, dashboards and charts, cash and credit cut-offs,
 * doctors, cancellations and returns. Every member is asynchronous. Date ranges are passed as
 * strings, so the implementation has to parse them.
 */
using Kernel.Domain.DTO.Configuration.WorkOrder;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderDay;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderUpdate;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces;

public interface IWorkOrderService
{
    /// <summary>
    /// Create takes the acting user's id apart from the model and answers with a ResultViewModel;
    /// CreteMicro, under its name as written, answers with a string.
    /// </summary>
    Task<ResultViewModel> Create(CreateViewModel model, int id_user);
    Task<string> CreteMicro(CreateMicroModel model, int id_user);
    Task Delete(int id_work_order);
    Task<List<WorkOrderViewModel>> List();
    Task<List<ListFilterWorkOrder>> SearchWorkOrderFromNim(string nim);
    /// <summary>
    /// Filters by a string date range, a branch, a list of worksheet sections and a status id;
    /// SearchWorkOrderFromNim and GetWorkOrdersFromRangeNim return the same row type.
    /// </summary>
    Task<List<ListFilterWorkOrder>> ListFilter(string date1, string date2, int id_branch, List<ListSectionsWorkSheetDay> filtro_secciones, int id_estatus_order);
    Task<List<ListFilterWorkOrder>> GetWorkOrdersFromRangeNim(DataFromRangeNim model);
    /// <summary>
    /// The specimen check and the worksheet download answer with a string, while
    /// GetExamsCheckSpecimen lists exams for the same WorkSheetDayViewModel input.
    /// </summary>
    Task<string> CheckSpecimenFromWorkOrder(WorkOrderCheckSpecimenViewModel model);
    Task<List<ExamSpecimenCheck>> GetExamsCheckSpecimen(WorkSheetDayViewModel model);
    Task<string> GetDownloadSheetWorkDay(WorkSheetDayViewModel model);
    Task<ViewDetailWorkOrder> DetailWorkOrder(int id_work_order);
    /// <summary>
    /// RePrint takes the order, the printer point, and the exams and profiles to print, and answers
    /// with a string.
    /// </summary>
    Task<string> RePrint(int id_work_order, int id_printer_point, List<ExamProfileViewModel> list_examprofile);
    Task<List<ListFilterWorkOrder>> SearchWorkOrderFromPatient(int id_patient);
    Task<ListFilterWorkOrder> GetInformationWorkOrder(GetInformationWorkOrder model);
    Task<List<DetailDiscount>> GetWorkOrdersDiscounts(string date_from, string date_to, int type_discount, string nim);
    Task<List<ListTestWorkOrder>> ListTestWorkOrder(int id_work_order);
    Task<List<ListWorkOrderByCompany>> ListWorkOrdersByCompany(int id_company);
    Task<List<ListDetailWorkOrderTest>> ListDetailTests(int id_work_order);
    Task<List<WorkOrderInvoiceViewModel>> GetInfoWorkOrderInvoiceClient(int id_client);
    Task<List<WorkOrderInvoiceViewModel>> GetInfoWorkOrderByCompany(int id_company, int id_exam, int id_profile, string date_ini, string date_end);
    /// <summary>
    /// These three share one filter set with an optional int? branch, and return a summary, its
    /// rows and chart data respectively.
    /// </summary>
    Task<DetailUrgentCriticTest> DetailUrgentCriticTest(string date_from, string date_to, int? id_branch, string nim);
    Task<List<ListFilterWorkOrder>> ListDetailUrgentCriticTest(string date_from, string date_to, int? id_branch, string nim);
    Task<ChartWorkOrderUrgentCriticModel> GetChartWorkOrderUrgentCritics(string date_from, string date_to, int? id_branch, string nim);
    Task<List<ListNimNotValidation>> ListNimNotValidations(string date_from, string date_to);
    Task<string> DownloadReportNimNotValidation(string date_from, string date_to, bool downloadPdf, bool downloadExcel);
    Task SaveGlobalCommentsWorkOrder(WorkOrderComments model);
    Task<WorkOrderUpdateModel> DetailWorkOrderById(int id_work_order, int id_commercial_line);
    Task<ResultViewModel> UpdateWorkOrder(WorkOrderUpdateViewModel model);
    Task LiquidedWorkOrder(LiquidedWorkOrderView model);
    /// <summary>
    /// The second parameter is named id_brach as written, so callers using named arguments must use
    /// that exact name.
    /// </summary>
    Task<WorkOrderCut> DetailAmount(int id_user, int id_brach);
    Task UpdateFilesPatient(int id_work_order, FilesPatientViewModel model);
    /// <summary>
    /// Every filter after the NIM and the dates is nullable, so the caller can leave any of them
    /// unset.
    /// </summary>
    Task<WorkOrderDashboard> DetailDashboard(int id_commercial_line, string nim, string date_from, string date_to, int? status_work_order, int? id_user, int? id_company, int? is_pending);
    Task<WorkOrderDashboard> DetailDashboardbyNim(int id_user, string nim);
    Task UpdateStatusWorkOrder(WorkOrderUpdateStatus model, int id_user);
    Task<List<Bi>> DetailPbi();
    Task<List<ExamSpecimenCheck>> GetWorkOrdersFromRangeNim2(DataFromRangeNim model);
    /// <summary>
    /// Takes the same kind of filters as ListFilter, adding a status id and an optional specimen
    /// flag.
    /// </summary>
    Task<List<ListFilterWorkOrder>> ListPending(string date1, string date2, int id_branch, int id_estatus, List<ListSectionsWorkSheetDay> filtro_secciones, bool? specimen);
    Task CancelWorkOrder(CancelWorkOrderView model);
    Task SaveDevolution(WorkOrderSaveDevolution model);
    Task<List<ListGlobal>> ListGlobalCash(string date1, string date2);
    Task<ListGlobalSearch> DetailCashFlowGlobal(int id_user);
    Task<List<ListHistoricGlobal>> DetailCash(int id_user, GetListHistoric model);
    Task<List<ListPendingCredit>> DetailCredit(int id_branch);
    Task<WorkOrderCashCredit> DetailCreditCash(int id_branch, string date_from, string date_to);
    Task<List<UsersViewModel>> ListUser();
    Task DeleteDoctor(int id_work_order_doctor);
    Task SaveDoctor(int id_work_order, int id_doctor);
    /// <summary>
    /// Paged through IPaginationUtility and PageResult, the same pair AgreementService hands to
    /// ToPageResult; the branch is optional.
    /// </summary>
    Task<PageResult<ListPendingWorkOrder>> GetListPending(IPaginationUtility pagination, int? id_branch);
    Task<List<ListExamProfileStatusView>> GetExambyWorkOrder(int id_work_order);
}
