/*
 * Creates, prices, edits, cancels and reports on work orders of exams and profiles. Make takes the
 * branch's next day number, builds the NIM and hands the order to SetTests, which reconciles its
 * exam and profile rows, prices each through Agreed or the rates, records discounts and agreement
 * transactions and sets the totals. Listing and report methods build queries from Period,
 * InSections, Range and Invoiceable and pass them to Rows, which adds the patient's name, net
 * payments and balance. Validated and Critic are query fragments embedded in other queries, and
 * the PDF and Excel reports are written to storage and returned by file name.
 */
using System.Globalization;
using ClosedXML.Excel;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.WorkOrder;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderDay;
using Kernel.Domain.DTO.Configuration.WorkOrder.WorkOrderUpdate;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// Work orders: an order (NIM = yyMMdd, branch, number of the day) of exams and profiles priced in its active
/// agreement (charged to the agreement's period) or else in the rates of the sale, with discounts, doctors, payments and refunds. Status 1 = captured, 20 = cancelled; an exam is validated
/// when one of its result analytes is, critical when one's number is outside its number alert's limits.
/// </summary>
public class WorkOrderService : CatalogueService<WorkOrder>, IWorkOrderService
{
    /// <summary>
    /// Captured is also the status a new exam row gets in SetTests, so it serves as both an order
    /// status and an exam status.
    /// </summary>
    public const int Captured = 1, Cancelled = 20;

    /// <summary>
    /// The base class supplies the _context and the Find by id used throughout.
    /// </summary>
    public WorkOrderService(DbContextKernel context) : base(context) { }

    /// <summary>
    /// Ids of order exams with at least one analyte whose date_validation is set; an exam may
    /// appear more than once, which does not matter for the Contains checks it feeds.
    /// </summary>
    private IQueryable<int> Validated => from r in _context.WorkOrderExamResult join a in _context.WorkOrderExamAnalyte on r.id_work_order_exam_result equals a.id_work_order_exam_result where a.date_validation != null select r.id_work_order_exam;
    /// <summary>
    /// An analyte's number is compared with its alert's limits as nullable doubles; a null min or
    /// max never makes the comparison true, so only a set limit can flag. With min 4 and max 10, a
    /// number of 11 marks the exam critical.
    /// </summary>
    private IQueryable<int> Critic => from r in _context.WorkOrderExamResult join a in _context.WorkOrderExamAnalyte on r.id_work_order_exam_result equals a.id_work_order_exam_result join n in _context.AnalyteNumberAlerts on a.id_analyte_number_alert equals n.id_analyte_number_alert
        where a.number < (double?)n.min || a.number > (double?)n.max select r.id_work_order_exam;

    /// <summary>
    /// A null string means today; any other string must parse under the invariant culture, and only
    /// its date part is kept, so a value with a time of day yields midnight of that day.
    /// </summary>
    internal static DateTime Day(string date) => date == null ? DateTime.Today
        : DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day.Date : throw new KernelConflictException($"{date} is not a date");
    /// <summary>
    /// Empty parts are dropped before joining with single spaces, so a patient with no maternal
    /// surname gets two words; a null patient gives null.
    /// </summary>
    internal static string Name(Patient p) => p == null ? null : string.Join(" ", new[] { p.name, p.paternal_surname, p.maternal_surname }.Where(s => !string.IsNullOrEmpty(s)));

    /// <summary>
    /// Each filter applies only when given. date_to is made inclusive by comparing below midnight
    /// of the following day, a branch of null or 0 is ignored, and a NIM of "0" means all,
    /// otherwise a prefix match.
    /// </summary>
    private IQueryable<WorkOrder> Period(string date_from, string date_to, int? id_branch = null, string nim = null)
    {
        var q = _context.WorkOrder.AsQueryable();
        if (!string.IsNullOrEmpty(date_from)) { var from = Day(date_from); q = q.Where(w => w.created_at >= from); }
        if (!string.IsNullOrEmpty(date_to)) { var to = Day(date_to).AddDays(1); q = q.Where(w => w.created_at < to); }
        if (id_branch > 0) q = q.Where(w => w.id_branch == id_branch);
        if (!string.IsNullOrEmpty(nim) && nim != "0") q = q.Where(w => w.nim.StartsWith(nim));
        return q;
    }

    private IQueryable<WorkOrder> InSections(IQueryable<WorkOrder> q, List<ListSectionsWorkSheetDay> sections)
    {
        // A null or empty section list leaves the query unfiltered; otherwise an order qualifies
        // if any of its exams lies in one of the sections, with an exam lacking a section counted
        // as section 0.
        var ids = (sections ?? new()).Select(s => s.id_section).ToList();
        return ids.Count == 0 ? q : q.Where(w => _context.WorkOrderExam.Any(e => e.id_work_order == w.id_work_order && ids.Contains(e.exam.id_section ?? 0)));
    }

    /// <summary>
    /// Both ends are inclusive and compared as strings, which follows numeric order for NIMs of
    /// equal length.
    /// </summary>
    private IQueryable<WorkOrder> Range(DataFromRangeNim model) =>
        _context.WorkOrder.Where(w => string.Compare(w.nim, model.nim_start) >= 0 && string.Compare(w.nim, model.nim_end) <= 0);

    /// <summary>Orders as rows with their patient's name, what was paid (less refunds) and what is still owed.</summary>
    private async Task<List<T>> Rows<T>(IQueryable<WorkOrder> orders) where T : ListFilterWorkOrder, new()
    {
        // A left join, so an order without a matching patient still comes back, with a null
        // patient and so a null name; rows are ordered by order id.
        var rows = await (from w in orders join p in _context.Patients on w.id_patient equals p.id_patient into ps from p in ps.DefaultIfEmpty() orderby w.id_work_order select new { w, p }).ToListAsync();
        var ids = rows.Select(x => x.w.id_work_order).ToList();
        // Payments and refunds are read in two queries for just these orders; refunds are negated
        // and summed per order, so payments of 500 and 200 with a refund of 100 give 600.
        var paid = (await _context.WorkOrderPayments.Where(x => ids.Contains(x.id_work_order)).Select(x => new { x.id_work_order, x.amount }).ToListAsync())
            .Concat((await _context.WorkOrderDevolutions.Where(x => ids.Contains(x.id_work_order)).Select(x => new { x.id_work_order, x.amount }).ToListAsync()).Select(x => new { x.id_work_order, amount = -x.amount }))
            .GroupBy(x => x.id_work_order).ToDictionary(g => g.Key, g => g.Sum(x => x.amount));
        return rows.Select(x =>
        {
            var r = x.w.Copy(new T());
            r.name_patient = Name(x.p);
            // An order with neither payments nor refunds gets 0.
            r.paid = paid.GetValueOrDefault(r.id_work_order);
            // A cancelled order owes nothing whatever was paid; otherwise the balance is total
            // less net paid, for example 800 less 600 leaves 200, and it goes negative when more
            // was paid than the total.
            r.balance = r.id_estatus_order == Cancelled ? 0 : r.total - r.paid;
            return r;
        }).ToList();
    }

    /// <summary>
    /// One order as a Rows row, so its paid and balance are computed the same way as in the lists;
    /// no match raises not found.
    /// </summary>
    private async Task<ListFilterWorkOrder> Row(int id_work_order) =>
        (await Rows<ListFilterWorkOrder>(_context.WorkOrder.Where(w => w.id_work_order == id_work_order))).FirstOrDefault() ?? throw new KernelNotFoundException("Work order not found");

    /// <summary>
    /// Guard for changes: edits, settlement, reprint and cancel go through here so a cancelled
    /// order is refused.
    /// </summary>
    private async Task<WorkOrder> Open(int id_work_order)
    {
        var w = await Find(id_work_order);
        if (w.id_estatus_order == Cancelled) throw new KernelConflictException("The work order is cancelled");
        return w;
    }

    /// <summary>
    /// Only adds the log entry to the context; it is written by the caller's next SaveChanges.
    /// </summary>
    private void Log(int id_work_order, int id_user, string logs) =>
        _context.Add(new WorkOrderLogs { id_work_order = id_work_order, id_user = id_user, logs = logs, created_at = DateTime.Now });

    /// <summary>The price of an exam or profile in the first rate of the order's company, patient, commercial line and branch that prices it, else in the default rate.</summary>
    private async Task<decimal?> PriceOf(int? id_exam, int? id_profile, WorkOrder w) =>
        (await _context.PriceIn(await _context.RatesOf(w.id_company, w.id_patient, null, w.id_commercial_line, w.id_branch), id_exam, id_profile))?.price;

    /// <summary>A test of the order's active agreement: the agreed price and the volume percentage of the agreement's period.</summary>
    private async Task<DTO.Configuration.Agreement.ExamAgreementPriceViewModel> Agreed(int? id_exam, int? id_profile, WorkOrder w) =>
        await _context.AgreementTests.FirstOrDefaultAsync(t => t.id_agreement == w.id_agreement && t.id_exam == id_exam && t.id_profile == id_profile
            && _context.Agreements.Any(a => a.id_agreement == t.id_agreement && a.status)) is { } test ? await new AgreementService(_context).PriceOf(test) : null;

    /// <summary>
    /// The active agreement's price comes first, then the rates; a test priced by neither raises a
    /// conflict naming the exam or profile.
    /// </summary>
    private async Task<decimal> Priced(int? id_exam, int? id_profile, WorkOrder w) =>
        (await Agreed(id_exam, id_profile, w))?.price ?? await PriceOf(id_exam, id_profile, w) ?? throw new KernelConflictException($"No price for {(id_exam != null ? $"exam {id_exam}" : $"profile {id_profile}")}");

    /// <summary>
    /// Makes the order's tests those given: keeps matching rows, removes the others (not exams with results),
    /// adds the new ones, prices them, records their discounts and sets the order's totals.
    /// A profile brings its exams, which cost nothing of their own.
    /// </summary>
    private async Task SetTests(WorkOrder w, List<ExamProfileViewModel> tests)
    {
        // Every test must carry exactly one of exam or profile: both null or both set make the two
        // null checks equal and raise the conflict, as does an empty or null list.
        if (tests == null || tests.Count == 0 || tests.Any(t => (t.id_exam == null) == (t.id_profile == null))) throw new KernelConflictException("A work order needs exams or profiles, each test one of them");
        var profiles = await _context.WorkOrderProfile.Where(p => p.id_work_order == w.id_work_order).ToListAsync();
        var exams = await _context.WorkOrderExam.Where(e => e.id_work_order == w.id_work_order).ToListAsync();
        // Profile ids of the request; exam tests contribute nulls here, which match no profile in
        // the Contains checks.
        var ids = tests.Select(t => t.id_profile).ToList();
        // Each wanted exam is a tuple of exam id, the request test it came from and its profile id
        // or null. Direct exams come first, so DistinctBy keeps a directly requested exam over the
        // same exam inside a profile, and the first listed profile when two share an exam.
        var wanted = tests.Where(t => t.id_exam != null).Select(t => (t.id_exam.Value, t, (int?)null))
            .Concat((await _context.ProfileExams.Where(p => ids.Contains(p.id_profile)).ToListAsync()).Select(p => (p.id_exam, tests.First(t => t.id_profile == p.id_profile), (int?)p.id_profile)))
            .DistinctBy(x => x.Item1).ToList();
        // Existing exam rows no longer wanted; they are checked for results before anything is
        // removed.
        var gone = exams.Where(e => !wanted.Any(x => x.Item1 == e.id_exam)).ToList();
        var goneIds = gone.Select(e => e.id_work_order_exam).ToList();
        if (await _context.WorkOrderExamResult.AnyAsync(r => goneIds.Contains(r.id_work_order_exam))) throw new KernelConflictException("An exam with results can't be removed");
        _context.RemoveRange(gone);
        _context.RemoveRange(profiles.Where(p => !ids.Contains(p.id_profile)));
        // All of the order's discounts are dropped and rebuilt below, together with the agreement
        // charges removed by Uncharge.
        _context.RemoveRange(await _context.WorkOrderDiscount.Where(d => d.id_work_order == w.id_work_order).ToListAsync());
        await Uncharge(w.id_work_order);
        // Totals restart at zero because the loop below adds every priced test again.
        w.subtotal = w.discount = 0;
        // Collects each priced row with its request test and price: profiles and directly
        // requested exams, never exams brought by a profile.
        var discounts = new List<(object row, ExamProfileViewModel t, decimal price)>();
        foreach (var t in tests.Where(t => t.id_exam == null))
        {
            var p = profiles.FirstOrDefault(x => x.id_profile == t.id_profile);
            // A new profile row goes into both the local list and the context, so after the next
            // save its generated id can be linked from its exams.
            if (p == null) { profiles.Add(p = new WorkOrderProfile { id_work_order = w.id_work_order, id_profile = t.id_profile.Value }); _context.Add(p); }
            discounts.Add((p, t, p.price = await Priced(null, t.id_profile, w)));
        }
        // Saving here gives new profile rows their ids before the exam loop reads
        // id_work_order_profile.
        await _context.SaveChangesAsync();
        foreach (var (id_exam, t, id_profile) in wanted)
        {
            var e = exams.FirstOrDefault(x => x.id_exam == id_exam);
            if (e == null) _context.Add(e = new WorkOrderExam { id_work_order = w.id_work_order, id_exam = id_exam, id_estatus_exam = Captured });
            // An exam kept from before may switch between standing alone and belonging to a
            // profile, so the link is always reassigned.
            e.id_work_order_profile = profiles.FirstOrDefault(x => x.id_profile == id_profile)?.id_work_order_profile;
            e.is_urgent = t.is_urgent;
            // Exams that come with a profile cost 0 and get no discount of their own; the
            // profile's price covers them.
            e.price = id_profile == null ? await Priced(id_exam, null, w) : 0;
            if (id_profile == null) discounts.Add((e, t, e.price));
        }
        // New exam rows get their ids here, which the discount rows and agreement transactions
        // below reference.
        await _context.SaveChangesAsync();
        foreach (var (row, t, price) in discounts)
        {
            // The subtotal adds every price, discounted or not.
            w.subtotal += price;
            var (exam, profile) = (row as WorkOrderExam, row as WorkOrderProfile);
            var agreed = await Agreed(exam?.id_exam, profile?.id_profile, w);
            // An agreement's volume percentage overrides the discount the request asked for.
            var percentage = agreed != null ? (float)agreed.percentage : t.discount;
            // A test with no agreement and no positive discount gets no discount row; under an
            // agreement a row is written even at 0 percent.
            if (percentage <= 0 && agreed == null) continue;
            var discount = new WorkOrderDiscount { id_work_order = w.id_work_order, id_work_order_exam = exam?.id_work_order_exam, id_work_order_profile = profile?.id_work_order_profile, amount = DiscountOf(price, percentage), percentage = percentage };
            w.discount += discount.amount;
            _context.Add(discount);
            if (agreed == null) continue;
            // The agreement's period is charged the price, and the volume discount (settled when the period closes) is its own transaction.
            await _context.SaveChangesAsync();
            AgreementTransaction Charge(decimal amount, int? id_discount) => new() { id_agreement = agreed.id_agreement, id_agreement_period = agreed.id_agreement_period, id_work_order = w.id_work_order,
                id_work_order_exam = exam?.id_work_order_exam, id_work_order_profiles = profile?.id_work_order_profile, id_work_order_discount = id_discount, is_period_transaction = true, amount = amount, id_user = w.id_user, created_at = DateTime.Now };
            // The discount row was saved just above, so its id can link the negative transaction;
            // a price of 300 at 10 percent charges the period 300 and -30.
            _context.AddRange(Charge(price, null), Charge(-discount.amount, discount.id_work_order_discount));
        }
        // For example prices of 300 and 200 with a 30 discount give a total of 470.
        w.total = w.subtotal - w.discount;
        await _context.SaveChangesAsync();
    }

    // A test's discount as the order records it: the percentage of its price, to the cent.
    private static decimal DiscountOf(decimal price, float percentage) => Math.Round(price * (decimal)percentage / 100, 2);

    /// <summary>Removes the order's charges and discounts from its agreement's period.</summary>
    private async Task Uncharge(int id_work_order) =>
        _context.RemoveRange(await _context.AgreementTransaction.Where(x => x.id_work_order == id_work_order && (x.id_work_order_exam != null || x.id_work_order_profiles != null)).ToListAsync());

    /// <summary>
    /// Re-reads the saved order through Row, so the result carries the computed paid and balance.
    /// </summary>
    private async Task<ResultViewModel> Result(int id_work_order) => (await Row(id_work_order)).Copy<ResultViewModel>();

    private async Task<ResultViewModel> Make(CreateViewModel model, int id_user, bool is_micro)
    {
        // The patient is checked before the transaction starts, so a missing patient costs no day
        // number.
        if (await _context.Patients.FindAsync(model.id_patient) == null) throw new KernelNotFoundException("Patient not found");
        // The day counter, order, tests, doctors and payments commit together; an exception before
        // CommitAsync leaves the transaction uncommitted when it is disposed, and nothing is kept.
        await using var transaction = await _context.Database.BeginTransactionAsync();
        var now = DateTime.Now;
        // One counter row per branch and calendar day; a new row is created the first time a day
        // is used and incremented before use.
        var day = await _context.WorkOrderDay.FirstOrDefaultAsync(d => d.id_branch == model.id_branch && d.date == now.Date);
        if (day == null) _context.Add(day = new WorkOrderDay { id_branch = model.id_branch, date = now.Date });
        day.number++;
        // The order's password is the first eight hex characters of a new GUID.
        var w = model.Copy(new WorkOrder { id_user = id_user, is_micro = is_micro, created_at = now, id_estatus_order = Captured, password = Guid.NewGuid().ToString("N")[..8] });
        // The NIM is the creation date as yyMMdd, the branch padded to three digits and the day
        // number padded to four: branch 7's twelfth order of a day ends in 0070012.
        w.nim = $"{now:yyMMdd}{model.id_branch:D3}{day.number:D4}";
        _context.Add(w);
        // The order must be saved for its id before SetTests and the doctor and payment rows refer
        // to it.
        await _context.SaveChangesAsync();
        await SetTests(w, model.tests);
        // Repeated doctor ids are added once, and a null list adds none.
        _context.AddRange((model.id_doctors ?? new()).Distinct().Select(d => new WorkOrderDoctors { id_work_order = w.id_work_order, id_doctor = d }));
        // Payments of zero or less are dropped; each kept payment is stamped with the creating
        // user and the same time as the order.
        _context.AddRange((model.payments ?? new()).Where(p => p.amount > 0).Select(p => new WorkOrderPayments { id_work_order = w.id_work_order, id_pay_method = p.id_pay_method, amount = p.amount, id_user = id_user, created_at = now }));
        Log(w.id_work_order, id_user, "Created");
        await _context.SaveChangesAsync();
        await transaction.CommitAsync();
        var result = await Result(w.id_work_order);
        // The password is set from the new entity on the result returned to the caller.
        result.password = w.password;
        return result;
    }

    public Task<ResultViewModel> Create(CreateViewModel model, int id_user) => Make(model, id_user, false);

    /// <summary>
    /// Same path as Create with is_micro set, returning only the new NIM.
    /// </summary>
    public async Task<string> CreteMicro(CreateMicroModel model, int id_user) => (await Make(model, id_user, true)).nim;

    /// <summary>
    /// A soft delete: only deleted_at is stamped.
    /// </summary>
    public async Task Delete(int id_work_order)
    {
        (await Find(id_work_order)).deleted_at = DateTime.Now;
        await _context.SaveChangesAsync();
    }

    public Task<List<WorkOrderViewModel>> List() => Rows<WorkOrderViewModel>(_context.WorkOrder);

    /// <summary>
    /// A NIM prefix search over all dates and branches; an empty NIM or "0" returns every order.
    /// </summary>
    public Task<List<ListFilterWorkOrder>> SearchWorkOrderFromNim(string nim) => Rows<ListFilterWorkOrder>(Period(null, null, null, nim));

    /// <summary>
    /// An id_estatus_order of 0 accepts any status.
    /// </summary>
    public Task<List<ListFilterWorkOrder>> ListFilter(string date1, string date2, int id_branch, List<ListSectionsWorkSheetDay> filtro_secciones, int id_estatus_order) =>
        Rows<ListFilterWorkOrder>(InSections(Period(date1, date2, id_branch), filtro_secciones).Where(w => id_estatus_order == 0 || w.id_estatus_order == id_estatus_order));

    public Task<List<ListFilterWorkOrder>> GetWorkOrdersFromRangeNim(DataFromRangeNim model) => Rows<ListFilterWorkOrder>(Range(model));

    /// <summary>
    /// The check date is stamped when the specimen is checked and cleared when unchecked; the
    /// parent order's NIM is returned.
    /// </summary>
    public async Task<string> CheckSpecimenFromWorkOrder(WorkOrderCheckSpecimenViewModel model)
    {
        var e = await _context.WorkOrderExam.FindAsync(model.id_work_order_exam) ?? throw new KernelNotFoundException("Exam of the work order not found");
        e.check_specimen = model.check_specimen;
        e.date_check_specimen = model.check_specimen ? DateTime.Now : null;
        await _context.SaveChangesAsync();
        return (await Find(e.id_work_order)).nim;
    }

    /// <summary>
    /// The patient join is inner, so orders without a matching patient drop out, as do cancelled
    /// ones; the patient name here is name and paternal surname only.
    /// </summary>
    private IQueryable<ExamSpecimenCheck> Checks(IQueryable<WorkOrder> orders) =>
        from e in _context.WorkOrderExam
        join w in orders on e.id_work_order equals w.id_work_order
        join p in _context.Patients on w.id_patient equals p.id_patient
        where w.id_estatus_order != Cancelled
        orderby w.nim, e.id_work_order_exam
        select new ExamSpecimenCheck { id_work_order_exam = e.id_work_order_exam, id_work_order = w.id_work_order, nim = w.nim, name_patient = p.name + " " + p.paternal_surname, id_exam = e.id_exam, name = e.exam.name, id_section = e.exam.id_section, check_specimen = e.check_specimen, date_check_specimen = e.date_check_specimen };

    public Task<List<ExamSpecimenCheck>> GetExamsCheckSpecimen(WorkSheetDayViewModel model)
    {
        var ids = model.sections.Select(s => s.id_section).ToList();
        // The single date serves as both ends of the period, making it one whole day; an empty
        // section list keeps every section, and an exam with no section counts as section 0.
        return Checks(Period(model.date, model.date, model.id_branch)).Where(c => ids.Count == 0 || ids.Contains(c.id_section ?? 0)).ToListAsync();
    }

    public async Task<string> GetDownloadSheetWorkDay(WorkSheetDayViewModel model)
    {
        var rows = await GetExamsCheckSpecimen(model);
        var sections = await _context.Sections.ToDictionaryAsync(s => s.id_section, s => s.name);
        var sheet = new PdfSheet().Line($"Work sheet {model.date}", true);
        // Groups are ordered by section id with the null group first, and a null or unknown id is
        // headed "No section".
        foreach (var g in rows.GroupBy(r => r.id_section).OrderBy(g => g.Key))
        {
            sheet.Line(g.Key is int s && sections.TryGetValue(s, out var name) ? name : "No section", true);
            // Each exam line shows an x in the brackets when its specimen has been checked.
            g.ToList().ForEach(r => sheet.Line($"{r.nim}   {r.name_patient}   {r.name}   [{(r.check_specimen ? "x" : " ")}]", false, 12));
        }
        return sheet.Save("Temp", $"worksheet-{Guid.NewGuid():N}.pdf");
    }

    private async Task<List<T>> Tests<T>(int id_work_order) where T : ListTestWorkOrder, new()
    {
        // Copied to locals so both fragments are embedded as subqueries in the exam query below.
        var validated = Validated;
        var critic = Critic;
        // The section is a left join, so exams without a section still appear with a null section
        // name.
        var exams = await (from e in _context.WorkOrderExam
                           where e.id_work_order == id_work_order
                           join s in _context.Sections on e.exam.id_section equals (int?)s.id_section into ss
                           from s in ss.DefaultIfEmpty()
                           orderby e.id_work_order_exam
                           select new ListDetailWorkOrderTest { id_work_order_exam = e.id_work_order_exam, id_work_order_profile = e.id_work_order_profile, id_exam = e.id_exam, name = e.exam.name, price = e.price, is_urgent = e.is_urgent, id_estatus_exam = e.id_estatus_exam, validated = validated.Contains(e.id_work_order_exam), section = s.name, check_specimen = e.check_specimen, is_accepted = e.is_accepted, critic = critic.Contains(e.id_work_order_exam) }).ToListAsync();
        var profiles = await (from p in _context.WorkOrderProfile where p.id_work_order == id_work_order join f in _context.Profiles on p.id_profile equals f.id_profile into fs from f in fs.DefaultIfEmpty() orderby p.id_work_order_profile
                              select new ListDetailWorkOrderTest { id_work_order_profile = p.id_work_order_profile, id_profile = p.id_profile, name = f.name, price = p.price }).ToListAsync();
        // Profile rows come first, then exam rows, each ordered by its own id, all mapped to the
        // requested view type.
        return profiles.Concat(exams).Select(x => x.Copy(new T())).ToList();
    }

    public async Task<ViewDetailWorkOrder> DetailWorkOrder(int id_work_order)
    {
        var detail = (await Row(id_work_order)).Copy<ViewDetailWorkOrder>();
        detail.tests = await Tests<ListTestWorkOrder>(id_work_order);
        detail.payments = await _context.WorkOrderPayments.Where(p => p.id_work_order == id_work_order).Select(p => new PaymentViewModel { id_pay_method = p.id_pay_method, amount = p.amount, created_at = p.created_at }).ToListAsync();
        detail.doctors = await (from d in _context.WorkOrderDoctors where d.id_work_order == id_work_order join doc in _context.Doctor on d.id_doctor equals doc.id_doctor into ds from doc in ds.DefaultIfEmpty() select new WorkOrderDoctorViewModel { id_work_order_doctor = d.id_work_order_doctor, id_doctor = d.id_doctor, name = doc.name }).ToListAsync();
        // Refunds are returned as one summed amount rather than as rows.
        detail.devolutions = (await _context.WorkOrderDevolutions.Where(d => d.id_work_order == id_work_order).Select(d => d.amount).ToListAsync()).Sum();
        return detail;
    }

    /// <summary>Writes the stickers (one page each: NIM, patient, exam, date) of the chosen exams or profiles (all if none)
    /// to Storage/Temp, queues them for the printer point and returns the file's name.</summary>
    public async Task<string> RePrint(int id_work_order, int id_printer_point, List<ExamProfileViewModel> list_examprofile)
    {
        // Open refuses a cancelled order, and an unknown printer point raises not found before any
        // file is written.
        var w = await Open(id_work_order);
        var point = await _context.PrinterPoint.FindAsync(id_printer_point) ?? throw new KernelNotFoundException("Printer point not found");
        var list = list_examprofile ?? new();
        // Each exam is joined to its profile row, if any, so a request naming a profile selects
        // the exams that came with it.
        var rows = (await (from e in _context.WorkOrderExam
                           where e.id_work_order == id_work_order
                           join p in _context.WorkOrderProfile on e.id_work_order_profile equals (int?)p.id_work_order_profile into ps
                           from p in ps.DefaultIfEmpty()
                           select new { e.id_work_order_exam, e.id_exam, id_profile = (int?)p.id_profile, e.exam.name }).ToListAsync())
            .Where(r => list.Count == 0 || list.Any(t => t.id_exam == r.id_exam || t.id_profile != null && t.id_profile == r.id_profile)).ToList();
        // A selection that matches none of the order's exams is refused rather than producing an
        // empty file.
        if (rows.Count == 0) throw new KernelConflictException("No exam of the work order to print");
        var patient = Name(await _context.Patients.FindAsync(w.id_patient));
        var sheet = new PdfSheet(144, 72, 7);
        // One page per exam, with the same NIM, patient name and creation time on each.
        rows.ForEach(r => sheet.Page().Line(w.nim, true).Line(patient).Line(r.name).Line($"{w.created_at:yyyy-MM-dd HH:mm}"));
        var file = sheet.Save("Temp", $"stickers-{w.nim}-{Guid.NewGuid():N}.pdf");
        var now = DateTime.Now;
        var sticker = new WorkOrderSticker { id_work_order = id_work_order, file_name = file, created_at = now };
        _context.Add(sticker);
        _context.Add(new PrinterTask { id_printer_point = point.id_printer_point, id_work_order = id_work_order, file_name = file, created_at = now });
        // The sticker is saved first so its generated id exists for the per-exam rows added next.
        await _context.SaveChangesAsync();
        _context.AddRange(rows.Select(r => new WorkOrderStickerExam { id_work_order_sticker = sticker.id_work_order_sticker, id_work_order_exam = r.id_work_order_exam }));
        // Every printed exam is also recorded against the printer point with the same timestamp.
        _context.AddRange(rows.Select(r => new PrintedStickerExam { id_work_order_exam = r.id_work_order_exam, id_printer_point = point.id_printer_point, created_at = now }));
        await _context.SaveChangesAsync();
        return file;
    }

    public Task<List<ListFilterWorkOrder>> SearchWorkOrderFromPatient(int id_patient) => Rows<ListFilterWorkOrder>(_context.WorkOrder.Where(w => w.id_patient == id_patient));

    /// <summary>
    /// Matches either the id or the NIM, and the first match by order id is returned; no match
    /// raises not found.
    /// </summary>
    public async Task<ListFilterWorkOrder> GetInformationWorkOrder(GetInformationWorkOrder model) =>
        (await Rows<ListFilterWorkOrder>(_context.WorkOrder.Where(w => w.id_work_order == model.id_work_order || w.nim == model.nim))).FirstOrDefault() ?? throw new KernelNotFoundException("Work order not found");

    /// <summary>Discounts granted in the period (type 1: on exams, 2: on profiles, else all), of NIMs starting with nim (0: all).</summary>
    public Task<List<DetailDiscount>> GetWorkOrdersDiscounts(string date_from, string date_to, int type_discount, string nim) =>
        (from d in _context.WorkOrderDiscount
         join w in Period(date_from, date_to, null, nim) on d.id_work_order equals w.id_work_order
         join e in _context.WorkOrderExam on d.id_work_order_exam equals (int?)e.id_work_order_exam into es
         from e in es.DefaultIfEmpty()
         join p in _context.WorkOrderProfile on d.id_work_order_profile equals (int?)p.id_work_order_profile into ps
         from p in ps.DefaultIfEmpty()
         where type_discount == 1 ? d.id_work_order_exam != null : type_discount != 2 || d.id_work_order_profile != null
         orderby w.nim
         select new DetailDiscount { id_work_order = w.id_work_order, nim = w.nim, id_exam = (int?)e.id_exam, id_profile = (int?)p.id_profile, price = e != null ? e.price : p.price, percentage = d.percentage, amount = d.amount, created_at = w.created_at }).ToListAsync();

    public Task<List<ListTestWorkOrder>> ListTestWorkOrder(int id_work_order) => Tests<ListTestWorkOrder>(id_work_order);

    public Task<List<ListWorkOrderByCompany>> ListWorkOrdersByCompany(int id_company) => Rows<ListWorkOrderByCompany>(_context.WorkOrder.Where(w => w.id_company == id_company));

    public Task<List<ListDetailWorkOrderTest>> ListDetailTests(int id_work_order) => Tests<ListDetailWorkOrderTest>(id_work_order);

    /// <summary>
    /// Orders not yet invoiced and not cancelled, optionally within a period.
    /// </summary>
    private IQueryable<WorkOrder> Invoiceable(string date_ini = null, string date_end = null) => Period(date_ini, date_end).Where(w => w.id_invoice == null && w.id_estatus_order != Cancelled);

    /// <summary>
    /// id_client is compared with the order's patient id.
    /// </summary>
    public Task<List<WorkOrderInvoiceViewModel>> GetInfoWorkOrderInvoiceClient(int id_client) => Rows<WorkOrderInvoiceViewModel>(Invoiceable().Where(w => w.id_patient == id_client));

    public Task<List<WorkOrderInvoiceViewModel>> GetInfoWorkOrderByCompany(int id_company, int id_exam, int id_profile, string date_ini, string date_end)
    {
        var q = Invoiceable(date_ini, date_end).Where(w => w.id_company == id_company);
        // An exam or profile id of 0 or less skips that filter; otherwise the order must contain
        // that exam or profile.
        if (id_exam > 0) q = q.Where(w => _context.WorkOrderExam.Any(e => e.id_work_order == w.id_work_order && e.id_exam == id_exam));
        if (id_profile > 0) q = q.Where(w => _context.WorkOrderProfile.Any(p => p.id_work_order == w.id_work_order && p.id_profile == id_profile));
        return Rows<WorkOrderInvoiceViewModel>(q);
    }

    /// <summary>
    /// One tuple per exam of the non-cancelled orders in the period, carrying the order's creation
    /// day and whether the exam is urgent or critical.
    /// </summary>
    private async Task<List<(int id_work_order, DateTime date, bool urgent, bool critic)>> UrgentCritic(string date_from, string date_to, int? id_branch, string nim)
    {
        var critic = Critic;
        return (await (from e in _context.WorkOrderExam
                       join w in Period(date_from, date_to, id_branch, nim) on e.id_work_order equals w.id_work_order
                       where w.id_estatus_order != Cancelled
                       select new { e.id_work_order, w.created_at, e.is_urgent, critic = critic.Contains(e.id_work_order_exam) }).ToListAsync())
            .Select(x => (x.id_work_order, x.created_at.Date, x.is_urgent, x.critic)).ToList();
    }

    /// <summary>
    /// Counts are made in memory: an order with two urgent exams and another with one critical exam
    /// give 2 orders, 2 urgent tests in 1 order and 1 critical test in 1 order. Orders without
    /// exams are not counted.
    /// </summary>
    public async Task<DetailUrgentCriticTest> DetailUrgentCriticTest(string date_from, string date_to, int? id_branch, string nim)
    {
        var tests = await UrgentCritic(date_from, date_to, id_branch, nim);
        return new DetailUrgentCriticTest
        {
            work_orders = tests.Select(t => t.id_work_order).Distinct().Count(),
            urgent_tests = tests.Count(t => t.urgent), critic_tests = tests.Count(t => t.critic),
            urgent_work_orders = tests.Where(t => t.urgent).Select(t => t.id_work_order).Distinct().Count(),
            critic_work_orders = tests.Where(t => t.critic).Select(t => t.id_work_order).Distinct().Count()
        };
    }

    public async Task<List<ListFilterWorkOrder>> ListDetailUrgentCriticTest(string date_from, string date_to, int? id_branch, string nim)
    {
        // Orders with at least one urgent or critical exam, each listed once.
        var ids = (await UrgentCritic(date_from, date_to, id_branch, nim)).Where(t => t.urgent || t.critic).Select(t => t.id_work_order).Distinct().ToList();
        return await Rows<ListFilterWorkOrder>(_context.WorkOrder.Where(w => ids.Contains(w.id_work_order)));
    }

    public async Task<ChartWorkOrderUrgentCriticModel> GetChartWorkOrderUrgentCritics(string date_from, string date_to, int? id_branch, string nim)
    {
        var chart = new ChartWorkOrderUrgentCriticModel();
        // One label per creation day in date order; days with no exams in the period get no entry
        // rather than zeros.
        foreach (var g in (await UrgentCritic(date_from, date_to, id_branch, nim)).GroupBy(t => t.date).OrderBy(g => g.Key))
        {
            chart.labels.Add($"{g.Key:yyyy-MM-dd}");
            chart.urgent.Add(g.Count(t => t.urgent));
            chart.critic.Add(g.Count(t => t.critic));
        }
        return chart;
    }

    public async Task<List<ListNimNotValidation>> ListNimNotValidations(string date_from, string date_to)
    {
        var validated = Validated;
        // Counts the unvalidated exams per non-cancelled order in the period; an order whose exams
        // are all validated does not appear.
        var pending = await (from e in _context.WorkOrderExam
                             join w in Period(date_from, date_to) on e.id_work_order equals w.id_work_order
                             where w.id_estatus_order != Cancelled && !validated.Contains(e.id_work_order_exam)
                             group e by e.id_work_order into g
                             select new { g.Key, count = g.Count() }).ToDictionaryAsync(x => x.Key, x => x.count);
        var ids = pending.Keys.ToList();
        var rows = await Rows<ListNimNotValidation>(_context.WorkOrder.Where(w => ids.Contains(w.id_work_order)));
        // Every row's id comes from the dictionary's keys, so the lookup finds its count.
        rows.ForEach(r => r.pending_exams = pending[r.id_work_order]);
        return rows;
    }

    /// <summary>The unvalidated NIMs of the period as a PDF or an Excel book under Storage/Temp; returns the file name.</summary>
    public async Task<string> DownloadReportNimNotValidation(string date_from, string date_to, bool downloadPdf, bool downloadExcel)
    {
        // At least one format is required; when both are asked for, only the PDF is produced.
        if (!downloadPdf && !downloadExcel) throw new KernelConflictException("Choose PDF or Excel");
        var rows = await ListNimNotValidations(date_from, date_to);
        if (downloadPdf)
        {
            var pdf = new PdfSheet().Line($"NIMs not validated {date_from} - {date_to}", true);
            rows.ForEach(r => pdf.Line($"{r.nim}   {r.name_patient}   {r.created_at:yyyy-MM-dd}   {r.pending_exams}"));
            return pdf.Save("Temp", $"nim-not-validated-{Guid.NewGuid():N}.pdf");
        }
        var name = $"nim-not-validated-{Guid.NewGuid():N}.xlsx";
        using var book = new XLWorkbook();
        var sheet = book.AddWorksheet("NIM");
        // The rows become an Excel table named NotValidated with its header at the first cell, and
        // the book is saved under the Temp folder of KernelStorage.
        sheet.Cell(1, 1).InsertTable(rows.Select(r => new { r.nim, patient = r.name_patient, date = r.created_at, pending = r.pending_exams }), "NotValidated");
        book.SaveAs(KernelStorage.PathFor("Temp", name));
        return name;
    }

    public async Task SaveGlobalCommentsWorkOrder(WorkOrderComments model)
    {
        (await Find(model.id_work_order)).comments = model.comments;
        await _context.SaveChangesAsync();
    }

    public async Task<WorkOrderUpdateModel> DetailWorkOrderById(int id_work_order, int id_commercial_line)
    {
        // The commercial line set here is used only to price the tests below.
        var w = (await Find(id_work_order)).Copy<WorkOrder>();
        w.id_commercial_line = id_commercial_line;
        var model = w.Copy(new WorkOrderUpdateModel());
        var discounts = await _context.WorkOrderDiscount.Where(d => d.id_work_order == id_work_order).ToListAsync();
        // Profiles and standalone exams are kept; exams brought by a profile are left out, since
        // SetTests derives them again from the profile.
        foreach (var t in (await Tests<ListDetailWorkOrderTest>(id_work_order)).Where(t => t.id_profile != null || t.id_work_order_profile == null))
            model.tests.Add(new ExamProfileViewModel { id_exam = t.id_exam, id_profile = t.id_profile, is_urgent = t.is_urgent, price = await PriceOf(t.id_exam, t.id_profile, w) ?? t.price,
                discount = discounts.FirstOrDefault(d => d.id_work_order_exam == t.id_work_order_exam && d.id_work_order_profile == t.id_work_order_profile)?.percentage ?? 0 });
        // The total applies each discount with the same rounding as SetTests: a price of 200 at 10
        // percent contributes 180.
        model.total = model.tests.Sum(t => t.price - DiscountOf(t.price, t.discount));
        return model;
    }

    public async Task<ResultViewModel> UpdateWorkOrder(WorkOrderUpdateViewModel model)
    {
        // Open runs before the transaction, so a cancelled order is refused before anything
        // starts.
        var w = await Open(model.id_work_order);
        await using var transaction = await _context.Database.BeginTransactionAsync();
        w.id_company = model.id_company;
        w.id_agreement = model.id_agreement;
        w.id_commercial_line = model.id_commercial_line;
        w.observations = model.observations;
        // SetTests drops and rebuilds discounts and agreement charges and recomputes the totals;
        // payments and doctors are left as they are.
        await SetTests(w, model.tests);
        Log(w.id_work_order, model.id_user, "Updated");
        await _context.SaveChangesAsync();
        await transaction.CommitAsync();
        return await Result(w.id_work_order);
    }

    /// <summary>
    /// Pays off exactly the current balance: a total of 500 with 300 paid records a payment of 200;
    /// nothing owed raises a conflict.
    /// </summary>
    public async Task LiquidedWorkOrder(LiquidedWorkOrderView model)
    {
        await Open(model.id_work_order);
        var row = await Row(model.id_work_order);
        if (row.balance <= 0) throw new KernelConflictException("The work order has nothing to pay");
        _context.Add(new WorkOrderPayments { id_work_order = row.id_work_order, id_pay_method = model.id_pay_method, amount = row.balance, id_user = model.id_user, created_at = DateTime.Now });
        Log(row.id_work_order, model.id_user, $"Settled {row.balance}");
        await _context.SaveChangesAsync();
    }

    /// <summary>Orders a user made and the payments and refunds they took between from and to (in a branch if given).</summary>
    private async Task<T> Cut<T>(int id_user, int? id_branch, DateTime start, DateTime end) where T : WorkOrderCut, new()
    {
        // Payments taken by the user in the half-open window [start, end); the branch comes from
        // each payment's order, and the method name is null when no pay method matches.
        var pays = await (from p in _context.WorkOrderPayments
                          join w in _context.WorkOrder on p.id_work_order equals w.id_work_order
                          join m in _context.PayMethod on p.id_pay_method equals m.id_pay_method into ms
                          from m in ms.DefaultIfEmpty()
                          where p.id_user == id_user && p.created_at >= start && p.created_at < end && (id_branch == null || w.id_branch == id_branch)
                          select new { p.id_pay_method, m.name, p.amount }).ToListAsync();
        // Refunds made by the user in the same window; the branch filter goes through the refund's
        // order.
        var back = await _context.WorkOrderDevolutions.Where(d => d.id_user == id_user && d.created_at >= start && d.created_at < end
            && (id_branch == null || _context.WorkOrder.Any(w => w.id_work_order == d.id_work_order && w.id_branch == id_branch))).Select(d => d.amount).ToListAsync();
        // Orders the user created in the window, with paid and balance computed by Rows.
        var orders = await Rows<ListFilterWorkOrder>(_context.WorkOrder.Where(w => w.id_user == id_user && w.created_at >= start && w.created_at < end && (id_branch == null || w.id_branch == id_branch)));
        return new T
        {
            work_orders = orders.Count, total = orders.Where(o => o.id_estatus_order != Cancelled).Sum(o => o.total), paid = pays.Sum(p => p.amount), devolutions = back.Sum(), pending = orders.Sum(o => o.balance),
            payments = pays.GroupBy(p => new { p.id_pay_method, p.name }).Select(g => new AmountPayMethod { id_pay_method = g.Key.id_pay_method, name = g.Key.name, amount = g.Sum(p => p.amount) }).ToList()
        };
    }

    /// <summary>
    /// Today's cut, from local midnight to the next midnight.
    /// </summary>
    public Task<WorkOrderCut> DetailAmount(int id_user, int id_brach) => Cut<WorkOrderCut>(id_user, id_brach, DateTime.Today, DateTime.Today.AddDays(1));

    public async Task UpdateFilesPatient(int id_work_order, FilesPatientViewModel model)
    {
        var w = await Find(id_work_order);
        // An unknown order raises not found first; an empty upload is then refused.
        if (model.files == null || model.files.Count == 0) throw new KernelConflictException("No files sent");
        var names = new List<string>();
        foreach (var file in model.files)
        {
            // Only the file name is kept, so each file lands under the order's NIM folder in
            // Patients, and a file of the same name there is replaced.
            var name = Path.GetFileName(file.FileName);
            using var stream = File.Create(KernelStorage.PathFor("Patients", w.nim, name));
            await file.CopyToAsync(stream);
            names.Add(name);
        }
        // New names are merged with the stored semicolon list; Union keeps a name once, so a
        // re-uploaded file is not listed twice.
        w.files_patient = string.Join(";", (w.files_patient ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Union(names));
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Cancelled orders count in work_orders and cancelled but not in total.
    /// </summary>
    private static WorkOrderDashboard Dashboard(List<ListFilterWorkOrder> list) => new()
    {
        work_orders = list.Count, cancelled = list.Count(o => o.id_estatus_order == Cancelled), total = list.Where(o => o.id_estatus_order != Cancelled).Sum(o => o.total),
        paid = list.Sum(o => o.paid), pending = list.Sum(o => o.balance), list = list
    };

    /// <summary>Orders of a commercial line (0: all) by NIM, period, status, user and company; is_pending 1: with a balance, 0: paid up.</summary>
    public async Task<WorkOrderDashboard> DetailDashboard(int id_commercial_line, string nim, string date_from, string date_to, int? status_work_order, int? id_user, int? id_company, int? is_pending)
    {
        // A commercial line of 0 and a null status, user or company each mean no filter.
        var q = Period(date_from, date_to, null, nim).Where(w => (id_commercial_line == 0 || w.id_commercial_line == id_commercial_line) && (status_work_order == null || w.id_estatus_order == status_work_order)
            && (id_user == null || w.id_user == id_user) && (id_company == null || w.id_company == id_company));
        var list = await Rows<ListFilterWorkOrder>(q);
        // An is_pending of 1 keeps orders with a positive balance; any other non-null value keeps
        // those with a balance of 0 or less.
        return Dashboard(is_pending == null ? list : list.Where(o => o.balance > 0 == (is_pending == 1)).ToList());
    }

    /// <summary>The dashboard of the NIMs starting with nim among the orders the user made.</summary>
    public async Task<WorkOrderDashboard> DetailDashboardbyNim(int id_user, string nim) =>
        Dashboard(await Rows<ListFilterWorkOrder>(Period(null, null, null, nim).Where(w => w.id_user == id_user)));

    /// <summary>
    /// Any status id is accepted and logged; this path does not go through Open.
    /// </summary>
    public async Task UpdateStatusWorkOrder(WorkOrderUpdateStatus model, int id_user)
    {
        (await Find(model.id_work_order)).id_estatus_order = model.id_estatus_order;
        Log(model.id_work_order, id_user, $"Status {model.id_estatus_order}");
        await _context.SaveChangesAsync();
    }

    public async Task<List<Bi>> DetailPbi() => (await _context.PbiReports.ToListAsync()).Select(x => x.Copy<Bi>()).ToList();

    public Task<List<ExamSpecimenCheck>> GetWorkOrdersFromRangeNim2(DataFromRangeNim model) => Checks(Range(model)).ToListAsync();

    /// <summary>
    /// The status must match exactly; a specimen flag of null keeps all, otherwise an order needs
    /// at least one exam with that check_specimen value.
    /// </summary>
    public Task<List<ListFilterWorkOrder>> ListPending(string date1, string date2, int id_branch, int id_estatus, List<ListSectionsWorkSheetDay> filtro_secciones, bool? specimen) =>
        Rows<ListFilterWorkOrder>(InSections(Period(date1, date2, id_branch), filtro_secciones)
            .Where(w => w.id_estatus_order == id_estatus && (specimen == null || _context.WorkOrderExam.Any(e => e.id_work_order == w.id_work_order && e.check_specimen == specimen))));

    /// <summary>
    /// Open refuses an order already cancelled; its agreement charges are removed, while payments
    /// stay recorded.
    /// </summary>
    public async Task CancelWorkOrder(CancelWorkOrderView model)
    {
        (await Open(model.id_work_order)).id_estatus_order = Cancelled;
        await Uncharge(model.id_work_order);
        Log(model.id_work_order, model.id_user, $"Cancelled: {model.reason}");
        await _context.SaveChangesAsync();
    }

    public async Task SaveDevolution(WorkOrderSaveDevolution model)
    {
        var row = await Row(model.id_work_order);
        // The limit is paid net of earlier refunds: with 500 paid and 100 already refunded, a new
        // refund may be at most 400.
        if (model.amount <= 0 || model.amount > row.paid) throw new KernelConflictException($"A refund must be above 0 and at most the {row.paid} paid");
        _context.Add(new WorkOrderDevolutions { id_work_order = row.id_work_order, id_user = model.id_user, amount = model.amount, reason = model.reason, created_at = DateTime.Now });
        Log(row.id_work_order, model.id_user, $"Refund {model.amount}: {model.reason}");
        await _context.SaveChangesAsync();
    }

    public async Task<List<ListGlobal>> ListGlobalCash(string date1, string date2)
    {
        var orders = await Rows<ListFilterWorkOrder>(Period(date1, date2));
        var ids = orders.Select(o => o.id_work_order).ToList();
        // Refunds are regrouped per order so each branch can add them back to the net paid.
        var back = (await _context.WorkOrderDevolutions.Where(d => ids.Contains(d.id_work_order)).Select(d => new { d.id_work_order, d.amount }).ToListAsync()).ToLookup(d => d.id_work_order, d => d.amount);
        // Branches are in id order; paid adds refunds back to net paid, so an order with 500 paid
        // and 100 refunded contributes 500 paid and 100 refunded.
        return orders.GroupBy(o => o.id_branch).OrderBy(g => g.Key).Select(g => new ListGlobal
        {
            id_branch = g.Key, work_orders = g.Count(), total = g.Where(o => o.id_estatus_order != Cancelled).Sum(o => o.total),
            devolutions = g.Sum(o => back[o.id_work_order].Sum()), paid = g.Sum(o => o.paid + back[o.id_work_order].Sum())
        }).ToList();
    }

    public async Task<ListGlobalSearch> DetailCashFlowGlobal(int id_user)
    {
        // The same cut as DetailAmount for today, across all branches.
        var cut = await Cut<ListGlobalSearch>(id_user, null, DateTime.Today, DateTime.Today.AddDays(1));
        cut.id_user = id_user;
        return cut;
    }

    public async Task<List<ListHistoricGlobal>> DetailCash(int id_user, GetListHistoric model)
    {
        // Both dates are inclusive; a null date means today.
        var (from, to) = (Day(model.date_from), Day(model.date_to).AddDays(1));
        var pays = await _context.WorkOrderPayments.Where(p => p.id_user == id_user && p.created_at >= from && p.created_at < to).Select(p => new { p.created_at, p.amount }).ToListAsync();
        var back = await _context.WorkOrderDevolutions.Where(p => p.id_user == id_user && p.created_at >= from && p.created_at < to).Select(p => new { p.created_at, p.amount }).ToListAsync();
        // One entry per day that had payments or refunds by the user, in date order; a day with
        // only refunds shows 0 payments.
        return pays.Select(p => p.created_at.Date).Union(back.Select(b => b.created_at.Date)).OrderBy(d => d).Select(d => new ListHistoricGlobal
        {
            date = d, payments = pays.Count(p => p.created_at.Date == d), amount = pays.Where(p => p.created_at.Date == d).Sum(p => p.amount), devolutions = back.Where(b => b.created_at.Date == d).Sum(b => b.amount)
        }).ToList();
    }

    /// <summary>
    /// Every order of the branch, of any date, that still owes something; a branch of 0 means all
    /// branches.
    /// </summary>
    public async Task<List<ListPendingCredit>> DetailCredit(int id_branch) =>
        (await Rows<ListPendingCredit>(Period(null, null, id_branch))).Where(o => o.balance > 0).ToList();

    public async Task<WorkOrderCashCredit> DetailCreditCash(int id_branch, string date_from, string date_to)
    {
        // Cancelled orders are left out, so cash is what was paid net of refunds and credit what
        // is still owed.
        var orders = (await Rows<ListFilterWorkOrder>(Period(date_from, date_to, id_branch))).Where(o => o.id_estatus_order != Cancelled).ToList();
        return new WorkOrderCashCredit { cash = orders.Sum(o => o.paid), credit = orders.Sum(o => o.balance), total = orders.Sum(o => o.total) };
    }

    public async Task<List<UsersViewModel>> ListUser() => (await _context.Users.OrderBy(u => u.name).ToListAsync()).Select(u => u.Copy<UsersViewModel>()).ToList();

    public async Task DeleteDoctor(int id_work_order_doctor)
    {
        // An unknown doctor link raises not found rather than removing nothing.
        _context.Remove(await _context.WorkOrderDoctors.FindAsync(id_work_order_doctor) ?? throw new KernelNotFoundException("Doctor of the work order not found"));
        await _context.SaveChangesAsync();
    }

    public async Task SaveDoctor(int id_work_order, int id_doctor)
    {
        // Checks the order and the doctor exist and refuses a doctor already on the order before
        // adding the link.
        await Find(id_work_order);
        if (await _context.Doctor.FindAsync(id_doctor) == null) throw new KernelNotFoundException("Doctor not found");
        if (await _context.WorkOrderDoctors.AnyAsync(d => d.id_work_order == id_work_order && d.id_doctor == id_doctor)) throw new KernelConflictException("The doctor is already on the work order");
        _context.Add(new WorkOrderDoctors { id_work_order = id_work_order, id_doctor = id_doctor });
        await _context.SaveChangesAsync();
    }

    /// <summary>Orders, not cancelled, with an exam still not validated; a page of them, oldest first.</summary>
    public async Task<PageResult<ListPendingWorkOrder>> GetListPending(IPaginationUtility pagination, int? id_branch)
    {
        var validated = Validated;
        // Only ids are paged here; an order qualifies when any of its exams is missing from
        // Validated.
        var page = await _context.WorkOrder.Where(w => w.id_estatus_order != Cancelled && (id_branch == null || w.id_branch == id_branch) && _context.WorkOrderExam.Any(e => e.id_work_order == w.id_work_order && !validated.Contains(e.id_work_order_exam)))
            .OrderBy(w => w.id_work_order).Select(w => w.id_work_order).ToPageResult(pagination);
        // The page's rows are loaded through Rows, which orders by id, matching the order of the
        // paged ids.
        return new PageResult<ListPendingWorkOrder> { page = page.page, page_size = page.page_size, total = page.total, data = await Rows<ListPendingWorkOrder>(_context.WorkOrder.Where(w => page.data.Contains(w.id_work_order))) };
    }

    public async Task<List<ListExamProfileStatusView>> GetExambyWorkOrder(int id_work_order)
    {
        // Makes an unknown order fail before its tests are listed.
        await Find(id_work_order);
        return await Tests<ListExamProfileStatusView>(id_work_order);
    }
}
