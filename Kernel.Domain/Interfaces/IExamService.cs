/*
 * Defines the service contract for exams and their results. It covers exam upkeep and filtered
 * listing, analyte setup with ranges, alerts and precoded texts, formula checks, and price lookup.
 * It also covers result capture, release and validation, and exam indications. Every member
 * returns a Task except the four formula members, which return their results directly and are not
 * awaited. Methods that save captures, release results or validate take the acting user's id as a
 * separate int argument, not inside the model.
 */
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.ResultCapture;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IExamService
    {
        Task<ExamViewModel> Create(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task Delete(int id_exam);
        /// <summary>
        /// Only search is non-nullable. The other eight filters are nullable bools or an int?
        /// section id, paging state travels in IPaginationUtility, and results come back as a
        /// PageResult.
        /// </summary>
        Task<PageResult<ExamViewModel>> List(IPaginationUtility pagination, string search, bool? is_referenced, bool? is_simple, int? id_section, bool? individual_sale, bool? is_critic, bool? is_complete, bool? is_micro, bool? show_also_micro);
        Task<List<ReferenceExamsModel>> ListReferenceExams();
        Task<List<ExamViewModel>> ListSimpleExams(int id_exam);
        Task<List<DetailViewModel>> ListDetail();
        /// <summary>
        /// Takes a validation_strict flag with the id, the same kind of flag the price lookups
        /// below receive as stric_validation.
        /// </summary>
        Task<ExamViewModel> GetExam(int id_exam, bool validation_strict);
        Task<List<GetExamSectionsViewModel>> GetExamSections(int id_section);
        Task<List<GetReferencedExams>> GetReferencedTest(string query);
        Task<Dictionary<int, string>> GetReferencesTypes();
        Task UpdateDefaultExternalLaboratory(int id_exam, int id_external_laboratory);
        Task UpdateCompleteExam(int id_exam);
        /// <summary>
        /// Shares the UploadCsv model type with UploadFileExamIndications, so both uploads accept
        /// the same payload shape.
        /// </summary>
        Task UploadFile(UploadCsv model);
        Task CreateOrUpdateAnalytes(List<CreateOrUpdateAnalyteViewModel> model);
        Task DeleteAnalyte(int id_analyte);
        Task<List<AnalyesFromExamViewModel>> GetAnalytesFromExam(int id_exam);
        Task<List<GroupAnalyteViewModel>> GetGroupAnalytes(int id_exam);
        Task<List<TypeAnalyteViewModel>> GetTypeAnalytes(bool is_micro);
        Task<List<AnalyteAvailableViewModel>> GetAnalytesAvailableFromExam(int id_exam);
        /// <summary>
        /// OrderAnalytes and OrderAnalytesPrint take the same list type, so one payload shape
        /// serves both orderings.
        /// </summary>
        Task OrderAnalytes(List<OrderAnalytesGroupViewModel> model);
        Task OrderAnalytesPrint(List<OrderAnalytesGroupViewModel> model);
        Task SaveAnalytePrinChart(AnalyteSavePrintChart model);
        Task UpdateHistoricInAnalyte(UpdateHistoricInAnalyte model);
        Task<List<AnalyteNumberRangeViewModel>> GetAnalyteNumberCustomValues(int id_analyte);
        /// <summary>
        /// Unlike the custom-value and text-alert getters, this and the number-alert getter also
        /// take a work-order exam analyte id alongside the analyte id.
        /// </summary>
        Task<List<AnalyteAgeGenderRangeViewModel>> GetAnalyteAgeGenderRangesFromAnalyte(int id_analyte, int id_work_order_exam_analyte);
        Task<List<AnalyteTextAlertViewModel>> GetAnalyteTextAlerts(int id_analyte);
        Task<List<AnalyteNumberAlertViewModel>> GetAnalyteNumberAlerts(int id_analyte, int id_work_order_exam_analyte);
        Task<List<ListAnalyteTextAlerts>> GetAnalytesTextAlertsByAgeGender(int id_analyte_age_gender_range, int id_work_order_exam_analyte);
        Task DeleteAnalyteAgeGenderRange(int id_analyte_age_gender_range);
        Task DeleteAnalyteNumberCustomValues(int id_analyte_number_custom_value);
        Task DeleteAnalyteNumberAlert(int id_analyte_number_alert);
        Task DeleteAnalyteTextAlert(int id_analyte_text_alert);
        Task SaveGlobalReferenceValue(GlobalReferenceValeExam model);
        Task<GlobalReferenceValeExam> GlobalReferenceValue(int id_exam);
        /// <summary>
        /// Synchronous, like the next three members, and returns a FormulaResult straight to the
        /// caller.
        /// </summary>
        FormulaResult ValidarFormula(ComputeViewModel model);
        FormulaResult TestearFormula(TestComputeViewModel model);
        Dictionary<string, string> GetFuncionesFormula();
        FormulaResult ValidarFormulaComplex(ComputeViewModel model);
        Task<ComputeViewModel> GetAnalyteComplex(int id_analyte);
        Task<DataAnalyteComplex> GetDataAnalyteComplex(int id_analyte);
        /// <summary>
        /// Takes nine parameters: the exam id, five context ids (branch, commercial line, client,
        /// company, doctor), two plain flags and a nullable is_membership. GetPriceFromExamMicro
        /// takes the identical list.
        /// </summary>
        Task<ExamWhitPrice> GetPriceFromExam(int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, bool individual_sale, bool? is_membership);
        Task<ExamWhitPrice> GetPriceFromExamMicro(int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, bool individual_sale, bool? is_membership);
        Task<CaptureResultViewModel> GetCaptureResults(CaptureFromNimModel model);
        Task<List<PrecodedTextCapture>> GetPrecodedTexts(int id_analyte);
        Task<List<PrecodedTextCapture>> GetAvailablesPrecodedText(int id_analyte);
        /// <summary>
        /// After saving, returns a list of ItemAnalyteCapture, whereas the imagenology variant
        /// below returns nothing.
        /// </summary>
        Task<List<ItemAnalyteCapture>> SaveCaptureResults(SaveCapture saveCapture, int id_user);
        Task SaveCaptureResultsImagenology(saveCaptureImagenology model, int id_user);
        Task SaveCommentByAnalyte(AnalytesCaptureComments model);
        Task<CharthistoricAnalitValues> charthistoricAnalitValues(int id_patient, int id_analyte);
        Task<string> GetResultFileImagenology(int id_exam, int id_work_order_exam);
        Task<int> UpdateMethodExam(int id_work_order_exam);
        /// <summary>
        /// ReleaseExam reports a bool, and ReleaseAll returns a DataReleaseWorkOrder for the whole
        /// order.
        /// </summary>
        Task<bool> ReleaseExam(ReleaseExam releaseExam, int id_user);
        Task<DataReleaseWorkOrder> ReleaseAll(ReleaseWorkOrder releaseWorkOrder, int id_user);
        /// <summary>
        /// The three validate methods share the ReleaseExam model and user id and differ only in
        /// the level they act on.
        /// </summary>
        Task ValidateAnalyte(ReleaseExam releaseExam, int id_user);
        Task ValidateExam(ReleaseExam releaseExam, int id_user);
        Task ValidateProfile(ReleaseExam releaseExam, int id_user);
        Task<ValidReleaseExamModel> ValidReleaseExam(int id_exam);
        /// <summary>
        /// Needs both the exam id and the indication id.
        /// </summary>
        Task DeleteIndicationByExam(int id_exam, int id_exam_indication);
        Task CreateOrUpdateExamIndications(CreateIndicationExamViewModel model);
        Task<List<ListExamIndications>> ListIndicationsByExam(int id_exam);
        Task UploadFileExamIndications(UploadCsv model);
    }
}
