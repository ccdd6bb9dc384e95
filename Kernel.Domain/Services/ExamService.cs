/*
 * Serves exams and all that hangs on them: analytes with age and gender ranges, alerts, custom
 * values, formulas, indications and price. It also moves work order results through capture,
 * validation and release. Capture finds or creates the exam's result row, then one value row per
 * analyte with the patient's range, and recomputes formula analytes. Validate stamps values and
 * marks the exam Validated once none is left unstamped. ReleaseExam moves only validated exams on.
 * Every status change goes through Log, which also appends to the exam's JSON log. Formula
 * parameters are analyte ids.
 */
using Expression = NCalc.Expression;
using System.Text.RegularExpressions;
using Kernel.Data;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.ResultCapture;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using NCalc;
using Newtonsoft.Json.Linq;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Exams, their analytes, reference ranges and formulas, their price, and the capture, validation and
    /// release of their results in work orders (exam status 3 captured, 4 validated, 5 released).
    /// </summary>
    public class ExamService : CatalogueService<Exam>, IExamService
    {
        /// <summary>
        /// Open refuses exams at Released, ReleaseExam accepts only Validated, and Log writes
        /// whichever value it is given.
        /// </summary>
        private const int Captured = 3, Validated = 4, Released = 5;

        /// <summary>
        /// The function names the check in ValidarFormula accepts, matched without regard to case.
        /// The values are help texts that GetFuncionesFormula returns as they are.
        /// </summary>
        private static readonly Dictionary<string, string> Functions = new()
        {
            ["Abs"] = "Abs(x): absolute value", ["Round"] = "Round(x, n): x to n decimals", ["Floor"] = "Floor(x)", ["Ceiling"] = "Ceiling(x)",
            ["Truncate"] = "Truncate(x)", ["Sqrt"] = "Sqrt(x): square root", ["Pow"] = "Pow(x, y): x to the power y", ["Exp"] = "Exp(x): e to the power x",
            ["Ln"] = "Ln(x): natural logarithm", ["Log"] = "Log(x, b): logarithm of x in base b", ["Log10"] = "Log10(x)", ["Max"] = "Max(x, y)",
            ["Min"] = "Min(x, y)", ["Sign"] = "Sign(x)", ["if"] = "if(condition, a, b): a when the condition holds, else b"
        };

        public ExamService(DbContextKernel context) : base(context)
        {
        }

        public async Task<ExamViewModel> Create(CreateViewModel model)
        {
            // Id 0 matches no exam, so any existing exam that already holds the code is a
            // conflict.
            await Unique(model.code, 0);
            // The exam Add returns is wrapped in an array so the shared Views projection can add
            // its section name.
            return (await Views<ExamViewModel>(new[] { await Add(model) }))[0];
        }

        public async Task Update(UpdateViewModel model)
        {
            // Passing the exam's own id lets it keep its code, while a different exam holding that
            // code is a conflict.
            await Unique(model.code, model.id_exam);
            await Change(model.id_exam, model);
        }

        public Task Delete(int id_exam) => Remove(id_exam);

        /// <summary>
        /// Each null filter is skipped. With neither micro flag set, is_micro ?? false keeps only
        /// the non-microbiology exams.
        /// </summary>
        public async Task<PageResult<ExamViewModel>> List(IPaginationUtility pagination, string search, bool? is_referenced, bool? is_simple, int? id_section, bool? individual_sale, bool? is_critic, bool? is_complete, bool? is_micro, bool? show_also_micro)
        {
            // Microbiology exams are shown only when asked for, alone (is_micro) or beside the others (show_also_micro).
            var page = await _context.Exams.Where(x => (search == null || x.name.Contains(search) || x.code.Contains(search))
                && (is_referenced == null || x.is_referenced == is_referenced) && (is_simple == null || x.is_simple == is_simple)
                && (id_section == null || x.id_section == id_section) && (individual_sale == null || x.individual_sale == individual_sale)
                && (is_critic == null || x.is_critic == is_critic) && (is_complete == null || x.is_complete == is_complete)
                && (show_also_micro == true || x.is_micro == (is_micro ?? false))).OrderBy(x => x.name).ToPageResult(pagination);
            // The section names are added after paging, from one load of all sections.
            return new PageResult<ExamViewModel> { page = page.page, page_size = page.page_size, total = page.total, data = await Views<ExamViewModel>(page.data) };
        }

        public Task<List<ReferenceExamsModel>> ListReferenceExams() => References<ReferenceExamsModel>(x => x.is_referenced);

        public async Task<List<ExamViewModel>> ListSimpleExams(int id_exam) =>
            await Views<ExamViewModel>(await _context.Exams.Where(x => x.is_simple && x.id_exam != id_exam).OrderBy(x => x.name).ToListAsync());

        public async Task<List<DetailViewModel>> ListDetail()
        {
            // Counted per exam in the database. Exams with no analytes are missing from the
            // dictionary and get 0 below.
            var counts = await _context.Analytes.GroupBy(a => a.id_exam).ToDictionaryAsync(g => g.Key, g => g.Count());
            var views = await Views<DetailViewModel>(await _context.Exams.OrderBy(x => x.name).ToListAsync());
            views.ForEach(v => v.analytes = counts.GetValueOrDefault(v.id_exam));
            return views;
        }

        // A strict read asks for an exam whose analytes are complete.
        public async Task<ExamViewModel> GetExam(int id_exam, bool validation_strict)
        {
            var exam = await Find(id_exam);
            if (validation_strict && !exam.is_complete) throw new KernelConflictException("The exam is not complete");
            return (await Views<ExamViewModel>(new[] { exam }))[0];
        }

        public Task<List<GetExamSectionsViewModel>> GetExamSections(int id_section) => References<GetExamSectionsViewModel>(x => x.id_section == id_section);

        public Task<List<GetReferencedExams>> GetReferencedTest(string query) =>
            References<GetReferencedExams>(x => x.is_referenced && (query == null || x.name.Contains(query) || x.code.Contains(query)));

        /// <summary>
        /// Maps each ReferenceType value to its number and name, including the Global value that
        /// UpdateCompleteExam checks.
        /// </summary>
        public Task<Dictionary<int, string>> GetReferencesTypes() => Task.FromResult(Enum.GetValues<ReferenceType>().ToDictionary(x => (int)x, x => x.ToString()));

        public async Task UpdateDefaultExternalLaboratory(int id_exam, int id_external_laboratory)
        {
            var exam = await Find(id_exam);
            // Loaded through Get, so an unknown laboratory throws not found before the exam
            // changes.
            exam.id_external_laboratory = (await Get<ExternalLaboratories>(id_external_laboratory)).id_external_laboratory;
            await _context.SaveChangesAsync();
        }

        // An exam is complete when it has analytes and each number analyte has an active range, or the exam gives a global reference.
        public async Task UpdateCompleteExam(int id_exam)
        {
            var exam = await Find(id_exam);
            var analytes = _context.Analytes.Where(a => a.id_exam == id_exam);
            // For example, an exam with a Number analyte that lacks an active range is incomplete
            // unless its reference type is Global. An exam whose analytes are all of other types
            // is complete as soon as it has one.
            exam.is_complete = await analytes.AnyAsync() && (exam.id_reference_type == (int)ReferenceType.Global
                || !await analytes.AnyAsync(a => a.id_type_analyte == (int)TypeAnalyte.Number && !_context.AnalyteAgeGenderRanges.Any(r => r.id_analyte == a.id_analyte && r.is_active)));
            await _context.SaveChangesAsync();
        }

        public Task UploadFile(UploadCsv model) => Import(model, false);

        public Task UploadFileExamIndications(UploadCsv model) => Import(model, true);

        public async Task CreateOrUpdateAnalytes(List<CreateOrUpdateAnalyteViewModel> model)
        {
            // Nothing is saved unless every range and formula given holds.
            var checks = new Dictionary<CreateOrUpdateAnalyteViewModel, FormulaResult>();
            foreach (var m in model)
            {
                await Find(m.id_exam);
                // A range is rejected when it is reversed, such as days_from 400 with days_to 30,
                // or min 10 with max 5.
                if (m.ranges.Any(r => r.days_from > r.days_to || r.min > r.max)) throw new KernelConflictException("A range ends before it starts");
                // The check is stored under the same model object so the second pass can save the
                // variables it found. A blank formula leaves no entry, so SaveFormula is not
                // called for it.
                if (!string.IsNullOrWhiteSpace(m.formula) && !(checks[m] = ValidarFormulaComplex(m.Copy<ComputeViewModel>())).valid) throw new KernelConflictException(checks[m].message);
            }
            foreach (var m in model)
            {
                // An id above 0 loads the analyte and throws when it is missing; otherwise a new
                // analyte is tracked.
                var analyte = m.Copy(m.id_analyte > 0 ? await Get<Analyte>(m.id_analyte) : _context.Analytes.Add(new Analyte()).Entity);
                // An order of 0 puts the analyte last. With orders up to 4 it takes 5, and in an
                // exam with no analytes the null maximum gives 1.
                if (analyte.order == 0) analyte.order = (await _context.Analytes.Where(a => a.id_exam == m.id_exam).MaxAsync(a => (int?)a.order) ?? 0) + 1;
                // Saved here so a new analyte has its id before the formula, ranges and custom
                // values point at it.
                await _context.SaveChangesAsync();
                if (checks.ContainsKey(m)) await SaveFormula(analyte, m.formula, checks[m].variables);
                foreach (var r in m.ranges)
                {
                    var range = await Upsert<AnalyteAgeGenderRange>(r.id_analyte_age_gender_range, r);
                    range.id_analyte = analyte.id_analyte;
                    range.is_active = true;
                    // Saved so that a new range has the id its alerts are linked to below.
                    await _context.SaveChangesAsync();
                    // After the model's values, the range id and is_active true are put on each
                    // alert row, so new alerts join this range and reused ones are reactivated.
                    foreach (var n in r.number_alerts) new { range.id_analyte_age_gender_range, is_active = true }.Copy(await Upsert<AnalyteNumberAlert>(n.id_analyte_number_alert, n));
                    foreach (var t in r.text_alerts) new { range.id_analyte_age_gender_range, is_active = true }.Copy(await Upsert<AnalyteTextAlert>(t.id_analyte_text_alert, t));
                }
                // Each custom value is attached to this analyte and is written by the save that
                // follows.
                foreach (var c in m.custom_values) (await Upsert<AnalyteNumberCustomValue>(c.id_analyte_number_custom_value, c)).id_analyte = analyte.id_analyte;
                await _context.SaveChangesAsync();
            }
        }

        public async Task DeleteAnalyte(int id_analyte)
        {
            (await Get<Analyte>(id_analyte)).deleted_at = DateTime.Now;
            await _context.SaveChangesAsync();
        }

        public async Task<List<AnalyesFromExamViewModel>> GetAnalytesFromExam(int id_exam)
        {
            // Ordered by order, which is also the order GetGroupAnalytes keeps inside each group.
            var rows = await _context.Analytes.Where(a => a.id_exam == id_exam).OrderBy(a => a.order).ToListAsync();
            var ids = rows.Select(a => a.id_analyte).ToList();
            // Formulas for all the exam's analytes are loaded in one query and matched by id;
            // analytes without one get null.
            var formulas = await _context.ComplexAnalyteCompute.Where(c => ids.Contains(c.id_analyte)).ToDictionaryAsync(c => c.id_analyte, c => c.formula);
            return rows.Select(a => a.Copy(new AnalyesFromExamViewModel { formula = formulas.GetValueOrDefault(a.id_analyte) })).ToList();
        }

        public async Task<List<GroupAnalyteViewModel>> GetGroupAnalytes(int id_exam) =>
            (await GetAnalytesFromExam(id_exam)).GroupBy(a => a.group_name).Select(g => new GroupAnalyteViewModel { group_name = g.Key, analytes = g.ToList() }).ToList();

        /// <summary>
        /// Operator precedence makes this (t &gt;= TypeAnalyte.Culture) == is_micro. Types from
        /// Culture on are the microbiology ones, and those before it are the others.
        /// </summary>
        public Task<List<TypeAnalyteViewModel>> GetTypeAnalytes(bool is_micro) => Task.FromResult(Enum.GetValues<TypeAnalyte>()
            .Where(t => t >= TypeAnalyte.Culture == is_micro).Select(t => new TypeAnalyteViewModel { id_type_analyte = (int)t, name = t.ToString(), is_micro = is_micro }).ToList());

        // The analytes a formula of the exam may use: those holding numbers.
        public Task<List<AnalyteAvailableViewModel>> GetAnalytesAvailableFromExam(int id_exam) => _context.Analytes
            .Where(a => a.id_exam == id_exam && (a.id_type_analyte == (int)TypeAnalyte.Number || a.id_type_analyte == (int)TypeAnalyte.Formula))
            .OrderBy(a => a.order).Select(a => new AnalyteAvailableViewModel { id_analyte = a.id_analyte, name = a.name }).ToListAsync();

        public async Task OrderAnalytes(List<OrderAnalytesGroupViewModel> model)
        {
            // Only order and group_name move from each entry onto its analyte, and all of them are
            // written in one save.
            foreach (var m in model) new { m.order, m.group_name }.Copy(await Get<Analyte>(m.id_analyte));
            await _context.SaveChangesAsync();
        }

        public async Task OrderAnalytesPrint(List<OrderAnalytesGroupViewModel> model)
        {
            foreach (var m in model) (await Get<Analyte>(m.id_analyte)).print_order = m.order;
            await _context.SaveChangesAsync();
        }

        public async Task SaveAnalytePrinChart(AnalyteSavePrintChart model)
        {
            (await Get<Analyte>(model.id_analyte)).print_chart = model.print_chart;
            await _context.SaveChangesAsync();
        }

        public async Task UpdateHistoricInAnalyte(UpdateHistoricInAnalyte model)
        {
            (await Get<Analyte>(model.id_analyte)).is_historic = model.is_historic;
            await _context.SaveChangesAsync();
        }

        public Task<List<AnalyteNumberRangeViewModel>> GetAnalyteNumberCustomValues(int id_analyte) =>
            Rows<AnalyteNumberCustomValue, AnalyteNumberRangeViewModel>(x => x.id_analyte == id_analyte);

        // With an analyte: its active ranges; with a work order analyte: the range its result was read against.
        public async Task<List<AnalyteAgeGenderRangeViewModel>> GetAnalyteAgeGenderRangesFromAnalyte(int id_analyte, int id_work_order_exam_analyte)
        {
            // With an analyte id, the work order row is not read. Otherwise only the range stored
            // on that row is returned, whether active or not.
            var kept = id_analyte > 0 ? 0 : (await Get<WorkOrderExamAnalyte>(id_work_order_exam_analyte)).id_analyte_age_gender_range;
            var ranges = await Rows<AnalyteAgeGenderRange, AnalyteAgeGenderRangeViewModel>(r => id_analyte > 0 ? r.id_analyte == id_analyte && r.is_active : r.id_analyte_age_gender_range == kept);
            foreach (var r in ranges)
            {
                // Alerts are queried once per range, and only active ones are kept.
                r.number_alerts = await Rows<AnalyteNumberAlert, AnalyteNumberAlertViewModel>(x => x.id_analyte_age_gender_range == r.id_analyte_age_gender_range && x.is_active);
                r.text_alerts = await Rows<AnalyteTextAlert, AnalyteTextAlertViewModel>(x => x.id_analyte_age_gender_range == r.id_analyte_age_gender_range && x.is_active);
            }
            return ranges;
        }

        public Task<List<AnalyteTextAlertViewModel>> GetAnalyteTextAlerts(int id_analyte) => Rows<AnalyteTextAlert, AnalyteTextAlertViewModel>(x => x.is_active
            && _context.AnalyteAgeGenderRanges.Any(r => r.id_analyte_age_gender_range == x.id_analyte_age_gender_range && r.id_analyte == id_analyte && r.is_active));

        public async Task<List<AnalyteNumberAlertViewModel>> GetAnalyteNumberAlerts(int id_analyte, int id_work_order_exam_analyte)
        {
            var kept = id_analyte > 0 ? 0 : (await Get<WorkOrderExamAnalyte>(id_work_order_exam_analyte)).id_analyte_number_alert;
            // Same choice as for ranges: with an analyte id, the active alerts of its active
            // ranges; otherwise only the alert stored on the work order row.
            return await Rows<AnalyteNumberAlert, AnalyteNumberAlertViewModel>(x => id_analyte > 0 ? x.is_active
                && _context.AnalyteAgeGenderRanges.Any(r => r.id_analyte_age_gender_range == x.id_analyte_age_gender_range && r.id_analyte == id_analyte && r.is_active) : x.id_analyte_number_alert == kept);
        }

        public async Task<List<ListAnalyteTextAlerts>> GetAnalytesTextAlertsByAgeGender(int id_analyte_age_gender_range, int id_work_order_exam_analyte)
        {
            // Ids turns a stored list such as "[4, 9]" into 4 and 9. Those text alerts are
            // returned whatever their is_active.
            var kept = id_analyte_age_gender_range > 0 ? new List<int>() : Ids((await Get<WorkOrderExamAnalyte>(id_work_order_exam_analyte)).ids_analyte_text_alerts);
            return await Rows<AnalyteTextAlert, ListAnalyteTextAlerts>(x => id_analyte_age_gender_range > 0 ? x.id_analyte_age_gender_range == id_analyte_age_gender_range && x.is_active : kept.Contains(x.id_analyte_text_alert));
        }

        /// <summary>
        /// Ranges and alerts are switched off through is_active rather than removed.
        /// </summary>
        public Task DeleteAnalyteAgeGenderRange(int id_analyte_age_gender_range) => Deactivate<AnalyteAgeGenderRange>(id_analyte_age_gender_range);

        public async Task DeleteAnalyteNumberCustomValues(int id_analyte_number_custom_value)
        {
            // Custom values are removed outright, unlike ranges and alerts.
            _context.Remove(await Get<AnalyteNumberCustomValue>(id_analyte_number_custom_value));
            await _context.SaveChangesAsync();
        }

        public Task DeleteAnalyteNumberAlert(int id_analyte_number_alert) => Deactivate<AnalyteNumberAlert>(id_analyte_number_alert);

        public Task DeleteAnalyteTextAlert(int id_analyte_text_alert) => Deactivate<AnalyteTextAlert>(id_analyte_text_alert);

        public Task SaveGlobalReferenceValue(GlobalReferenceValeExam model) => Change(model.id_exam, model);

        public async Task<GlobalReferenceValeExam> GlobalReferenceValue(int id_exam) => (await Find(id_exam)).Copy<GlobalReferenceValeExam>();

        // A formula is valid when NCalc parses it and it calls only the listed functions.
        public FormulaResult ValidarFormula(ComputeViewModel model)
        {
            var result = new FormulaResult();
            var expression = new Expression(model.formula ?? "", ExpressionOptions.IgnoreCaseAtBuiltInFunctions);
            // Any identifier directly before "(" counts as a function call. "Sqrt([3])" passes,
            // while "Foo([3])" gives Unknown function Foo; bracketed parameters are not caught
            // here.
            var unknown = Regex.Matches(model.formula ?? "", @"([A-Za-z_]\w*)\s*\(").Select(m => m.Groups[1].Value)
                .FirstOrDefault(f => !Functions.Keys.Contains(f, StringComparer.OrdinalIgnoreCase));
            // The first failure found wins: an empty formula, then the NCalc parse error, then an
            // unknown function. The formula is valid only when no message is left.
            result.message = string.IsNullOrWhiteSpace(model.formula) ? "The formula is empty" : expression.HasErrors() ? expression.Error?.Message
                : unknown != null ? $"Unknown function {unknown}" : null;
            result.valid = result.message == null;
            // Variables are listed only for a valid formula, once each: "[12] + [12] * [13]" gives
            // 12 and 13.
            if (result.valid) result.variables = expression.GetParameterNames().Distinct().ToList();
            return result;
        }

        public FormulaResult TestearFormula(TestComputeViewModel model)
        {
            var result = ValidarFormula(model);
            // Every variable needs a value; the first one without a value is named in the message.
            var missing = result.variables.FirstOrDefault(v => !model.values.ContainsKey(v));
            if (missing != null) return new FormulaResult { message = $"No value for [{missing}]", variables = result.variables };
            if (result.valid) result.result = Evaluate(model.formula, model.values);
            // A formula that parses but throws, or gives a non-finite number, leaves the result
            // null. It is then reported as not valid with this message.
            if (result.valid && result.result == null) result.message = "The formula gives no number for these values";
            result.valid = result.result != null;
            return result;
        }

        public Dictionary<string, string> GetFuncionesFormula() => Functions;

        // A computed analyte's formula may use only other number analytes of its exam, by id.
        public FormulaResult ValidarFormulaComplex(ComputeViewModel model)
        {
            var result = ValidarFormula(model);
            // Ids are compared as text because NCalc parameter names are strings. [12] must be
            // another Number or Formula analyte of model.id_exam, and the analyte's own id is left
            // out, so a formula cannot use itself.
            var ids = _context.Analytes.Where(a => a.id_exam == model.id_exam && a.id_analyte != model.id_analyte
                && (a.id_type_analyte == (int)TypeAnalyte.Number || a.id_type_analyte == (int)TypeAnalyte.Formula)).Select(a => a.id_analyte.ToString()).ToList();
            var foreign = result.variables.FirstOrDefault(v => !ids.Contains(v));
            if (result.valid && foreign != null) result.message = $"[{foreign}] is not another number analyte of the exam";
            result.valid = result.message == null;
            return result;
        }

        public async Task<ComputeViewModel> GetAnalyteComplex(int id_analyte)
        {
            var analyte = await Get<Analyte>(id_analyte);
            var compute = await _context.ComplexAnalyteCompute.FirstOrDefaultAsync(c => c.id_analyte == id_analyte) ?? throw new KernelNotFoundException("The analyte has no formula");
            return new ComputeViewModel { id_analyte = id_analyte, id_exam = analyte.id_exam, formula = compute.formula };
        }

        public async Task<DataAnalyteComplex> GetDataAnalyteComplex(int id_analyte)
        {
            var data = (await GetAnalyteComplex(id_analyte)).Copy<DataAnalyteComplex>();
            // The analytes a formula uses come from the ComplexValueAnalyte rows that SaveFormula
            // wrote for its compute row.
            data.analytes = await _context.Analytes.Where(a => _context.ComplexValueAnalyte.Any(v => v.id_analyte == a.id_analyte
                    && _context.ComplexAnalyteCompute.Any(c => c.id_complex_analyte_compute == v.id_complex_analyte_compute && c.id_analyte == id_analyte)))
                .Select(a => new AnalyteAvailableViewModel { id_analyte = a.id_analyte, name = a.name }).ToListAsync();
            return data;
        }

        public Task<ExamWhitPrice> GetPriceFromExam(int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, bool individual_sale, bool? is_membership) =>
            Priced(_context.Exams.Where(x => !x.is_micro), id_exam, id_branch, id_commercial_line, id_client, id_company, id_doctor, stric_validation, individual_sale, is_membership);

        public Task<ExamWhitPrice> GetPriceFromExamMicro(int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, bool individual_sale, bool? is_membership) =>
            Priced(_context.Exams.Where(x => x.is_micro), id_exam, id_branch, id_commercial_line, id_client, id_company, id_doctor, stric_validation, individual_sale, is_membership);

        public async Task<CaptureResultViewModel> GetCaptureResults(CaptureFromNimModel model)
        {
            var order = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == model.nim) ?? throw new KernelNotFoundException("Work order not found");
            var exams = new List<ExamCapture>();
            foreach (var woe in await _context.WorkOrderExam.Include(x => x.exam).Where(x => x.id_work_order == order.id_work_order
                && (model.id_section == null || x.exam.id_section == model.id_section)).OrderBy(x => x.id_work_order_exam).ToListAsync())
                foreach (var id_mic_bacterium in (await _context.WorkOrderExamResult.Where(r => r.id_work_order_exam == woe.id_work_order_exam && r.id_mic_bacterium != null).Select(r => r.id_mic_bacterium).Distinct().OrderBy(b => b).ToListAsync()).Prepend(null))
                    exams.Add(new ExamCapture { id_work_order_exam = woe.id_work_order_exam, id_exam = woe.id_exam, name = woe.exam.name, id_estatus_exam = woe.id_estatus_exam, id_mic_bacterium = id_mic_bacterium, analytes = await Items(woe, id_mic_bacterium) });
            return new CaptureResultViewModel { id_work_order = order.id_work_order, nim = order.nim, id_patient = order.id_patient, exams = exams };
        }

        public Task<List<PrecodedTextCapture>> GetPrecodedTexts(int id_analyte) => Texts(id_analyte, true);

        public Task<List<PrecodedTextCapture>> GetAvailablesPrecodedText(int id_analyte) => Texts(id_analyte, false);

        // Values are read against the patient's range by age in days and gender; computed analytes follow from their formulas.
        public async Task<List<ItemAnalyteCapture>> SaveCaptureResults(SaveCapture saveCapture, int id_user)
        {
            var woe = await Open(saveCapture.id_work_order_exam);
            var patient = await Get<Patient>((await Get<WorkOrder>(woe.id_work_order)).id_patient);
            var days = (DateTime.Now - patient.birthday).Days;
            // Ages past a year are cut to whole years in days: 1000 days gives 2 × 365 = 730, so a
            // range from 730 days matches and one from 900 does not. Under a year the exact days
            // count.
            var age = days < 365 ? days : days / 365 * 365;
            var result = await Result(woe, saveCapture.id_mic_bacterium);
            var analytes = await _context.Analytes.Where(a => a.id_exam == woe.id_exam).ToDictionaryAsync(a => a.id_analyte);
            var ids = analytes.Keys.ToList();
            var ranges = await _context.AnalyteAgeGenderRanges.Where(r => ids.Contains(r.id_analyte) && r.is_active).ToListAsync();
            var rangeIds = ranges.Select(r => r.id_analyte_age_gender_range).ToList();
            var numberAlerts = await _context.AnalyteNumberAlerts.Where(x => rangeIds.Contains(x.id_analyte_age_gender_range) && x.is_active).ToListAsync();
            var textAlerts = await _context.AnalyteTextAlerts.Where(x => rangeIds.Contains(x.id_analyte_age_gender_range) && x.is_active).ToListAsync();
            // Falls back to 0 when the work order exam has no method, or when its method has no
            // id_method.
            var id_method = await _context.ExamMethods.Where(m => m.id_exam_method == woe.id_exam_method).Select(m => m.id_method).FirstOrDefaultAsync() ?? 0;
            // These are the existing value rows of this result; Row reuses them and adds new ones
            // to this same list.
            var rows = await _context.WorkOrderExamAnalyte.Where(v => v.id_work_order_exam_result == result.id_work_order_exam_result).ToListAsync();
            WorkOrderExamAnalyte Row(Analyte a)
            {
                // An analyte's existing row is reused, so its range and alerts are fixed at the
                // first capture and later saves change only the value.
                var row = rows.FirstOrDefault(r => r.id_analyte == a.id_analyte);
                if (row != null) return row;
                var range = ranges.Where(r => r.id_analyte == a.id_analyte && age >= r.days_from && age <= r.days_to && (r.id_gender == null || r.id_gender == patient.id_gender))
                    .OrderBy(r => r.id_gender == null).FirstOrDefault();
                var texts = textAlerts.Where(x => x.id_analyte_age_gender_range == range?.id_analyte_age_gender_range).Select(x => x.id_analyte_text_alert).ToList();
                rows.Add(row = new WorkOrderExamAnalyte
                {
                    id_work_order_exam_result = result.id_work_order_exam_result, id_analyte = a.id_analyte, id_method = id_method, id_app_code_or_method_exam = woe.id_exam_method ?? 0,
                    id_analyte_age_gender_range = range?.id_analyte_age_gender_range ?? 0, ids_analyte_text_alerts = texts.Count > 0 ? $"[{string.Join(", ", texts)}]" : null,
                    id_analyte_number_alert = numberAlerts.FirstOrDefault(x => x.id_analyte_age_gender_range == range?.id_analyte_age_gender_range)?.id_analyte_number_alert ?? 0
                });
                // Added both to the context and to rows, so the formula pass below sees captured
                // values that are not yet saved.
                _context.Add(row);
                return row;
            }
            foreach (var item in saveCapture.analytes)
            {
                var row = Row(analytes.GetValueOrDefault(item.id_analyte) ?? throw new KernelNotFoundException($"Analyte {item.id_analyte} is not in the exam"));
                // A chosen precoded text replaces whatever text was typed.
                var text = item.id_precoded_text == null ? item.text : (await Get<PrecodedText>(item.id_precoded_text.Value)).text;
                // Each captured value clears any earlier validation, so an edited value must be
                // validated again.
                new { item.number, text, item.id_precoded_text, id_user = (int?)id_user, is_interface = false, date_validation = (DateTime?)null, id_user_validation = (int?)null }.Copy(row);
            }
            foreach (var compute in await _context.ComplexAnalyteCompute.Where(c => ids.Contains(c.id_analyte)).ToListAsync())
            {
                var uses = await _context.ComplexValueAnalyte.Where(v => v.id_complex_analyte_compute == compute.id_complex_analyte_compute).Select(v => v.id_analyte.ToString()).ToListAsync();
                // The inputs are the numbers on this result's rows, just-captured ones included,
                // keyed by id as text like the formula's parameters.
                var values = rows.Where(r => r.number != null && uses.Contains(r.id_analyte.ToString())).ToDictionary(r => r.id_analyte.ToString(), r => (decimal)r.number.Value);
                // A formula runs only when every analyte it uses has a number. If it uses 12 and
                // 13 and only 12 is filled, nothing is computed and the stored value stays.
                var value = values.Count == uses.Count ? Evaluate(compute.formula, values) : null;
                // Rounded to the computed analyte's decimals, so 5.678 with 1 decimal stores 5.7.
                // Like a captured value, it clears its validation.
                if (value != null) new { number = (float?)(float)Math.Round(value.Value, analytes[compute.id_analyte].decimals), id_user = (int?)id_user, date_validation = (DateTime?)null }.Copy(Row(analytes[compute.id_analyte]));
            }
            await _context.SaveChangesAsync();
            // Log marks the exam Captured and records every row of this result as "id: value",
            // with the text used when there is no number.
            await Log(woe, Captured, id_user, string.Join(", ", rows.Select(r => $"{r.id_analyte}: {r.number?.ToString() ?? r.text}")));
            // The view is rebuilt from the database after the save.
            return await Items(woe, saveCapture.id_mic_bacterium);
        }

        public async Task SaveCaptureResultsImagenology(saveCaptureImagenology model, int id_user)
        {
            var woe = await Open(model.id_work_order_exam);
            if (model.file == null || model.file.Length == 0) throw new KernelConflictException("No file was sent");
            // The work order exam id and a GUID keep names apart, while the uploaded file's
            // extension is kept.
            var name = $"{woe.id_work_order_exam}-{Guid.NewGuid():N}{Path.GetExtension(model.file.FileName)}";
            using (var stream = File.Create(KernelStorage.PathFor("ExternalDocuments", name))) await model.file.CopyToAsync(stream);
            _context.Add(new WorkOrderExamImagenology { id_work_order_exam = woe.id_work_order_exam, file_name = name, comments = model.comments, id_user = id_user });
            // The imagenology row was only added to the context; the save inside Log writes it
            // along with the status.
            await Log(woe, Captured, id_user, name);
        }

        public async Task SaveCommentByAnalyte(AnalytesCaptureComments model)
        {
            (await Get<WorkOrderExamAnalyte>(model.id_work_order_exam_analyte)).comment = model.comment;
            await _context.SaveChangesAsync();
        }

        public async Task<CharthistoricAnalitValues> charthistoricAnalitValues(int id_patient, int id_analyte)
        {
            var analyte = await Get<Analyte>(id_analyte);
            // Only numeric values are charted, ordered by work order id, each one labelled with
            // its work order's nim.
            var points = await (from v in _context.WorkOrderExamAnalyte
                                join r in _context.WorkOrderExamResult on v.id_work_order_exam_result equals r.id_work_order_exam_result
                                join e in _context.WorkOrderExam on r.id_work_order_exam equals e.id_work_order_exam
                                join w in _context.WorkOrder on e.id_work_order equals w.id_work_order
                                where w.id_patient == id_patient && v.id_analyte == id_analyte && v.number != null
                                orderby w.id_work_order
                                select new { w.nim, v.number }).ToListAsync();
            return new CharthistoricAnalitValues { id_analyte = id_analyte, name = analyte.name, labels = points.Select(p => p.nim).ToList(), values = points.Select(p => p.number).ToList() };
        }

        /// <summary>
        /// The latest file wins, by highest id. The Any check makes sure the work order exam really
        /// belongs to id_exam.
        /// </summary>
        public async Task<string> GetResultFileImagenology(int id_exam, int id_work_order_exam) => await _context.WorkOrderExamImagenology
            .Where(x => x.id_work_order_exam == id_work_order_exam && _context.WorkOrderExam.Any(e => e.id_work_order_exam == id_work_order_exam && e.id_exam == id_exam))
            .OrderByDescending(x => x.id_work_order_exam_imagenology).Select(x => x.file_name).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("The exam has no result file");

        // The work order exam takes the exam's active method.
        public async Task<int> UpdateMethodExam(int id_work_order_exam)
        {
            var woe = await Get<WorkOrderExam>(id_work_order_exam);
            // Uses the method ExamMethodService keeps active for the exam; an exam without one
            // throws.
            woe.id_exam_method = (await _context.ExamMethods.FirstOrDefaultAsync(m => m.id_exam == woe.id_exam && m.is_active) ?? throw new KernelNotFoundException("The exam has no active method")).id_exam_method;
            await _context.SaveChangesAsync();
            return woe.id_exam_method.Value;
        }

        // Only a validated exam is released.
        public async Task<bool> ReleaseExam(ReleaseExam releaseExam, int id_user)
        {
            var woe = await Get<WorkOrderExam>(releaseExam.id_work_order_exam);
            // Returns false instead of throwing, which lets ReleaseAll sort its exams into two
            // lists.
            if (woe.id_estatus_exam != Validated) return false;
            await Log(woe, Released, id_user);
            return true;
        }

        public async Task<DataReleaseWorkOrder> ReleaseAll(ReleaseWorkOrder releaseWorkOrder, int id_user)
        {
            var data = new DataReleaseWorkOrder();
            // Exams already released are left out of both lists. Each other exam lands in
            // released, or in pending when it is not yet validated.
            foreach (var woe in await _context.WorkOrderExam.Where(x => x.id_work_order == releaseWorkOrder.id_work_order).ToListAsync())
                if (woe.id_estatus_exam != Released) (await ReleaseExam(new ReleaseExam { id_work_order_exam = woe.id_work_order_exam }, id_user) ? data.released : data.pending).Add(woe.id_work_order_exam);
            return data;
        }

        public async Task ValidateAnalyte(ReleaseExam releaseExam, int id_user)
        {
            var row = await Get<WorkOrderExamAnalyte>(releaseExam.id_work_order_exam_analyte);
            // Going through Open makes validation refuse the values of a released exam.
            var woe = await Open((await Get<WorkOrderExamResult>(row.id_work_order_exam_result)).id_work_order_exam);
            await Validate(woe, new List<WorkOrderExamAnalyte> { row }, id_user);
        }

        public async Task ValidateExam(ReleaseExam releaseExam, int id_user)
        {
            var woe = await Open(releaseExam.id_work_order_exam);
            await Validate(woe, await Values(woe.id_work_order_exam).ToListAsync(), id_user);
        }

        // Every exam of the profile with captured results is validated.
        public async Task ValidateProfile(ReleaseExam releaseExam, int id_user)
        {
            // Only exams of the profile that are not released and have at least one result row are
            // taken.
            var exams = await _context.WorkOrderExam.Where(x => x.id_work_order_profile == releaseExam.id_work_order_profile && x.id_estatus_exam != Released
                && _context.WorkOrderExamResult.Any(r => r.id_work_order_exam == x.id_work_order_exam)).ToListAsync();
            if (exams.Count == 0) throw new KernelNotFoundException("The profile has no captured exams to validate");
            foreach (var woe in exams) await Validate(woe, await Values(woe.id_work_order_exam).ToListAsync(), id_user);
        }

        public async Task<ValidReleaseExamModel> ValidReleaseExam(int id_exam)
        {
            var exam = await Find(id_exam);
            var analytes = await _context.Analytes.AnyAsync(a => a.id_exam == id_exam);
            // A missing analyte is reported before an incomplete exam.
            return new ValidReleaseExamModel { id_exam = id_exam, valid = exam.is_complete && analytes, message = !analytes ? "The exam has no analytes" : !exam.is_complete ? "The exam is not complete" : null };
        }

        public async Task DeleteIndicationByExam(int id_exam, int id_exam_indication)
        {
            _context.Remove(await _context.ExamsIndications.FindAsync(id_exam, id_exam_indication) ?? throw new KernelNotFoundException("The exam has no such indication"));
            await _context.SaveChangesAsync();
        }

        // The indications given become the exam's only ones.
        public async Task CreateOrUpdateExamIndications(CreateIndicationExamViewModel model)
        {
            await Find(model.id_exam);
            // Every indication is checked before anything is removed, so an unknown id leaves the
            // old links in place.
            foreach (var id in model.ids_exam_indication) await Get<ExamIndication>(id);
            _context.ExamsIndications.RemoveRange(_context.ExamsIndications.Where(x => x.id_exam == model.id_exam));
            // Distinct drops repeated ids, so [3, 3, 5] links 3 and 5; the removals and additions
            // go in one save.
            _context.ExamsIndications.AddRange(model.ids_exam_indication.Distinct().Select(id => new ExamsIndications { id_exam = model.id_exam, id_exam_indication = id }));
            await _context.SaveChangesAsync();
        }

        public Task<List<ListExamIndications>> ListIndicationsByExam(int id_exam) => (from x in _context.ExamsIndications
            join i in _context.ExamIndication on x.id_exam_indication equals i.id_exam_indication
            where x.id_exam == id_exam orderby i.name
            select new ListExamIndications { id_exam = id_exam, id_exam_indication = i.id_exam_indication, name = i.name }).ToListAsync();

        /// <summary>
        /// Looks the row up by primary key and throws not found, naming the type, when it is
        /// missing.
        /// </summary>
        private async Task<R> Get<R>(int id) where R : class => await _context.FindAsync<R>(id) ?? throw new KernelNotFoundException($"{typeof(R).Name} not found");

        /// <summary>
        /// An id above 0 updates the stored row; otherwise a new tracked row is filled, and it is
        /// saved by the caller's next save.
        /// </summary>
        private async Task<R> Upsert<R>(int id, object model) where R : class, new() => model.Copy(id > 0 ? await Get<R>(id) : _context.Add(new R()).Entity);

        /// <summary>
        /// Filters in the database, then copies each row into V in memory.
        /// </summary>
        private async Task<List<V>> Rows<R, V>(System.Linq.Expressions.Expression<Func<R, bool>> where) where R : class where V : new() =>
            (await _context.Set<R>().Where(where).ToListAsync()).Select(x => x.Copy<V>()).ToList();

        private async Task Deactivate<R>(int id) where R : class
        {
            // The type must have an is_active property. A row that is already inactive counts as
            // not found, so deleting it again throws.
            var active = _context.Entry(await Get<R>(id)).Property("is_active");
            if (!(bool)active.CurrentValue) throw new KernelNotFoundException($"{typeof(R).Name} not found");
            active.CurrentValue = false;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// "[4, 9]" gives 4 and 9, while null or "[]" gives an empty list. A cell that is not a
        /// number makes int.Parse throw.
        /// </summary>
        private static List<int> Ids(string list) => (list ?? "").Trim('[', ']').Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(int.Parse).ToList();

        private async Task Unique(string code, int id_exam)
        {
            // A null code skips the check, so any number of exams may have no code.
            if (code != null && await _context.Exams.AnyAsync(x => x.code == code && x.id_exam != id_exam)) throw new KernelConflictException($"Another exam has the code {code}");
        }

        private async Task<List<V>> Views<V>(IEnumerable<Exam> exams) where V : ExamViewModel, new()
        {
            var sections = await _context.Sections.ToDictionaryAsync(s => s.id_section, s => s.name);
            // An exam without a section looks up 0, and its section name is null when no section
            // matches.
            return exams.Select(x => x.Copy(new V { section = sections.GetValueOrDefault(x.id_section ?? 0) })).ToList();
        }

        private Task<List<V>> References<V>(System.Linq.Expressions.Expression<Func<Exam, bool>> where) where V : ReferenceExamsModel, new() => _context.Exams.Where(where).OrderBy(x => x.name)
            .Select(x => new V { id_exam = x.id_exam, name = x.name, code = x.code, id_external_laboratory = x.id_external_laboratory }).ToListAsync();

        // Lines of code,name,abbreviation,id_section after a header; with indications a fifth cell names them, separated by |.
        private async Task Import(UploadCsv model, bool indications)
        {
            using var reader = new StreamReader(model.file?.OpenReadStream() ?? throw new KernelConflictException("No file was sent"));
            // The text is split on \n, the header skipped and blank lines dropped. Every cell is
            // trimmed, which also removes a trailing \r. Commas always split cells; quoting is not
            // handled.
            foreach (var cells in (await reader.ReadToEndAsync()).Split('\n').Skip(1).Where(l => l.Trim() != "").Select(l => l.Split(',').Select(c => c.Trim()).ToArray()))
            {
                if (cells.Length < 2 || cells[0] == "" || cells[1] == "") throw new KernelConflictException($"The line {string.Join(",", cells)} lacks a code or a name");
                // Exams are matched by code. A new one starts with individual_sale true.
                var exam = await _context.Exams.FirstOrDefaultAsync(x => x.code == cells[0]) ?? _context.Exams.Add(new Exam { code = cells[0], individual_sale = true }).Entity;
                exam.name = cells[1];
                // The abbreviation is kept only when the cell is absent; an empty cell writes "".
                exam.abbreviation = cells.ElementAtOrDefault(2) ?? exam.abbreviation;
                // The section is kept when the cell is absent or not a number.
                exam.id_section = int.TryParse(cells.ElementAtOrDefault(3), out var id_section) ? id_section : exam.id_section;
                // Saved per line so a new exam has the id its indication links need.
                await _context.SaveChangesAsync();
                foreach (var name in indications ? (cells.ElementAtOrDefault(4) ?? "").Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : [])
                {
                    // Indications are matched by exact name and created when missing, then saved
                    // to get their id.
                    var indication = await _context.ExamIndication.FirstOrDefaultAsync(i => i.name == name) ?? _context.ExamIndication.Add(new ExamIndication { name = name }).Entity;
                    await _context.SaveChangesAsync();
                    // The link is added only once, so importing the same file again adds no
                    // duplicates.
                    if (!await _context.ExamsIndications.AnyAsync(x => x.id_exam == exam.id_exam && x.id_exam_indication == indication.id_exam_indication))
                        _context.ExamsIndications.Add(new ExamsIndications { id_exam = exam.id_exam, id_exam_indication = indication.id_exam_indication });
                    await _context.SaveChangesAsync();
                }
            }
        }

        private async Task SaveFormula(Analyte analyte, string formula, List<string> variables)
        {
            // Any earlier compute rows of the analyte and their variable links are removed in the
            // same save that adds the new one.
            var old = await _context.ComplexAnalyteCompute.Where(c => c.id_analyte == analyte.id_analyte).ToListAsync();
            var oldIds = old.Select(c => c.id_complex_analyte_compute).ToList();
            _context.ComplexValueAnalyte.RemoveRange(_context.ComplexValueAnalyte.Where(v => oldIds.Contains(v.id_complex_analyte_compute)));
            _context.ComplexAnalyteCompute.RemoveRange(old);
            var compute = _context.ComplexAnalyteCompute.Add(new ComplexAnalyteCompute { id_analyte = analyte.id_analyte, formula = formula }).Entity;
            // Saved so the new compute row has the id its variable links need.
            await _context.SaveChangesAsync();
            // The variables were checked in ValidarFormulaComplex to be analyte ids, so int.Parse
            // turns "12" into 12.
            _context.ComplexValueAnalyte.AddRange(variables.Select(v => new ComplexValueAnalyte { id_complex_analyte_compute = compute.id_complex_analyte_compute, id_analyte = int.Parse(v) }));
            await _context.SaveChangesAsync();
        }

        private static decimal? Evaluate(string formula, IDictionary<string, decimal> values)
        {
            var expression = new Expression(formula, ExpressionOptions.IgnoreCaseAtBuiltInFunctions);
            foreach (var v in values) expression.Parameters[v.Key] = v.Value;
            try
            {
                // Any exception while evaluating, and any infinite or NaN result, makes the caller
                // see null instead of a number.
                var value = Convert.ToDouble(expression.Evaluate());
                return double.IsFinite(value) ? (decimal)value : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // The price comes from the first rate found among the company's, the client's, the doctor's, the commercial line's,
        // the branch's and the default one that prices the exam; a strict validation wants one, otherwise the exam is returned unpriced.
        private async Task<ExamWhitPrice> Priced(IQueryable<Exam> exams, int id_exam, int id_branch, int id_commercial_line, int id_client, int id_company, int id_doctor, bool stric_validation, bool individual_sale, bool? is_membership)
        {
            // The caller narrows the query to microbiology or other exams, so asking through the
            // wrong one gives not found.
            var exam = await exams.FirstOrDefaultAsync(x => x.id_exam == id_exam) ?? throw new KernelNotFoundException("Exam not found");
            if (individual_sale && !exam.individual_sale) throw new KernelConflictException("The exam is not sold on its own");
            var price = await _context.PriceIn(await _context.RatesOf(id_company, id_client, id_doctor, id_commercial_line, id_branch), id_exam, null);
            if (price == null && stric_validation) throw new KernelNotFoundException("No rate of this sale prices the exam");
            var view = (await Views<ExamWhitPrice>(new[] { exam }))[0];
            view.has_price = price != null;
            view.id_rate = price?.id_rate ?? 0;
            // With is_membership true, membership_price is used, falling back to price when it is
            // null. With no price the result is 0 and has_price false.
            view.price = price == null ? 0 : is_membership == true ? price.membership_price ?? price.price : price.price;
            return view;
        }

        private Task<List<PrecodedTextCapture>> Texts(int id_analyte, bool linked) => _context.PrecodedText
            .Where(p => _context.AnalytePrecodedText.Any(x => x.id_analyte == id_analyte && x.id_precoded_text == p.id_precoded_text) == linked)
            .OrderBy(p => p.order).Select(p => new PrecodedTextCapture { id_precoded_text = p.id_precoded_text, text = p.text }).ToListAsync();

        // A work order exam whose results may still change.
        internal async Task<WorkOrderExam> Open(int id_work_order_exam)
        {
            var woe = await Get<WorkOrderExam>(id_work_order_exam);
            if (woe.id_estatus_exam == Released) throw new KernelConflictException("The exam is released");
            return woe;
        }

        // The exam's general result, or the result of the bacterium found in it.
        private async Task<WorkOrderExamResult> Result(WorkOrderExam woe, int? id_mic_bacterium)
        {
            // The latest result row for this bacterium is reused, where null means the general
            // result. Otherwise one is created and saved at once so its id can be used.
            var result = await _context.WorkOrderExamResult.Where(r => r.id_work_order_exam == woe.id_work_order_exam && r.id_mic_bacterium == id_mic_bacterium).OrderByDescending(r => r.id_work_order_exam_result).FirstOrDefaultAsync();
            if (result != null) return result;
            _context.Add(result = new WorkOrderExamResult { id_exam = woe.id_exam, id_exam_method = woe.id_exam_method ?? 0, id_work_order_exam = woe.id_work_order_exam, id_mic_bacterium = id_mic_bacterium });
            await _context.SaveChangesAsync();
            return result;
        }

        private IQueryable<WorkOrderExamAnalyte> Values(int id_work_order_exam) => _context.WorkOrderExamAnalyte
            .Where(v => _context.WorkOrderExamResult.Any(r => r.id_work_order_exam_result == v.id_work_order_exam_result && r.id_work_order_exam == id_work_order_exam));

        // The exam is validated once each of its captured values is.
        internal async Task Validate(WorkOrderExam woe, List<WorkOrderExamAnalyte> rows, int id_user)
        {
            // Nothing is stamped if any given row has neither a number nor a text.
            if (rows.Count == 0 || rows.Any(r => r.number == null && r.text == null)) throw new KernelConflictException("There is no captured value to validate");
            rows.ForEach(r => new { id_user_validation = (int?)id_user, date_validation = (DateTime?)DateTime.Now }.Copy(r));
            await _context.SaveChangesAsync();
            // The status moves only when no value row of the whole work order exam is left
            // unvalidated. Validating one analyte of three just stamps that one.
            if (!await Values(woe.id_work_order_exam).AnyAsync(v => v.date_validation == null)) await Log(woe, Validated, id_user);
        }

        // The exam takes the status, and its log (a JSON list, one per work order exam) gains an entry.
        private async Task Log(WorkOrderExam woe, int status, int id_user, string capture = null)
        {
            woe.id_estatus_exam = status;
            var log = await _context.WorkOrderExamLog.FirstOrDefaultAsync(l => l.id_work_order_exam == woe.id_work_order_exam);
            if (log == null) _context.Add(log = new WorkOrderExamLogs { id_work_order = woe.id_work_order, id_work_order_exam = woe.id_work_order_exam });
            // The stored log is a JSON array; a new entry is appended and the array is written
            // back in compact form.
            var logs = log.logs == null ? new JArray() : JArray.Parse(log.logs);
            // created_at is text on a 12-hour clock, such as "05/03/2024 02:30 PM".
            logs.Add(JObject.FromObject(new { id_estatus = status, id_user, created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"), id_exam = woe.id_exam, capture }));
            log.logs = logs.ToString(Newtonsoft.Json.Formatting.None);
            await _context.SaveChangesAsync();
        }

        private async Task<List<ItemAnalyteCapture>> Items(WorkOrderExam woe, int? id_mic_bacterium)
        {
            // Only values from results of the given bacterium are kept, where null means the
            // general result.
            var values = await Values(woe.id_work_order_exam).Where(v => _context.WorkOrderExamResult.Any(r => r.id_work_order_exam_result == v.id_work_order_exam_result && r.id_mic_bacterium == id_mic_bacterium)).ToListAsync();
            var rangeIds = values.Select(v => v.id_analyte_age_gender_range).ToList();
            var alertIds = values.Select(v => v.id_analyte_number_alert).ToList();
            var ranges = await _context.AnalyteAgeGenderRanges.Where(r => rangeIds.Contains(r.id_analyte_age_gender_range)).ToDictionaryAsync(r => r.id_analyte_age_gender_range);
            var alerts = await _context.AnalyteNumberAlerts.Where(r => alertIds.Contains(r.id_analyte_number_alert)).ToDictionaryAsync(r => r.id_analyte_number_alert);
            var texts = await _context.AnalyteTextAlerts.Where(t => rangeIds.Contains(t.id_analyte_age_gender_range)).ToListAsync();
            return (await _context.Analytes.Where(a => a.id_exam == woe.id_exam).OrderBy(a => a.order).ToListAsync()).Select(a =>
            {
                var item = a.Copy<ItemAnalyteCapture>();
                // With several rows for one analyte, the last one loaded is shown. Analytes with
                // no value come back with only their own fields.
                var v = values.LastOrDefault(x => x.id_analyte == a.id_analyte);
                if (v == null) return item;
                v.Copy(item);
                var range = ranges.GetValueOrDefault(v.id_analyte_age_gender_range);
                var alert = alerts.GetValueOrDefault(v.id_analyte_number_alert);
                var number = (decimal?)v.number;
                item.min = range?.min;
                item.max = range?.max;
                // Lifted comparisons give false when the number or a bound is null, so a text
                // value or a missing range never counts as out of range. A value of 12 against a
                // range of 4 to 10 does.
                item.out_of_range = number < range?.min || number > range?.max;
                // Critical means a number beyond the alert bounds, or a text equal, ignoring case,
                // to one of the text alerts stored on the row.
                item.critical = number < alert?.min || number > alert?.max || v.text != null && Ids(v.ids_analyte_text_alerts)
                    .Any(id => texts.Any(t => t.id_analyte_text_alert == id && string.Equals(t.text, v.text, StringComparison.OrdinalIgnoreCase)));
                item.validated = v.date_validation != null;
                return item;
            }).ToList();
        }

        // A work order exam takes a status and its log the entry, as capture, validation and release give them.
        public Task Status(WorkOrderExam woe, int status, int id_user) => Log(woe, status, id_user);
    }
}
