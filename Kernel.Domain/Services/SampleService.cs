/*
 * Tracks the collection of a sample from a work order's patient, found by NIM. CreateInitSample
 * makes one active sample per NIM, with a row for each exam of the order. Later steps go through
 * Step, which loads the newest non-cancelled sample with Current, applies a change and raises
 * status to at least the step's number. UpdateESample marks which exams were taken and checks
 * their specimens before finishing. The other methods read samples, build the consent PDF and list
 * a work order's exams for sending and laboratory reception.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Sample;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// A sample taken from the patient of a work order (by NIM), in steps: started (1), informed consent (2),
/// TM questionnaire (3), signed off with the exams taken (4); cancelled is 0.
/// </summary>
public class SampleService : ISampleService
{
    /// <summary>
    /// The status numbers are ordered so that Step can compare them with Math.Max.
    /// </summary>
    public const int Cancelled = 0, Started = 1, Consent = 2, Questionnaire = 3, Finished = 4;
    private readonly DbContextKernel _context;

    public SampleService(DbContextKernel context)
    {
        _context = context;
    }

    /// <summary>
    /// Takes the sample with the highest id among the NIM's non-cancelled samples, and throws
    /// not-found when none exists or all are cancelled.
    /// </summary>
    private async Task<PatientSampleCollection> Current(string nim) =>
        await _context.PatientSampleCollection.Where(s => s.nim == nim && s.status != Cancelled).OrderByDescending(s => s.id_patient_sample_collection).FirstOrDefaultAsync()
        ?? throw new KernelNotFoundException($"No sample of {nim}");

    public async Task<object> CreateInitSample(SamplingNewViewModel model)
    {
        // The first work order with this NIM is used.
        var w = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == model.nim) ?? throw new KernelNotFoundException("Work order not found");
        // A cancelled sample does not block a new one for the same NIM.
        if (await _context.PatientSampleCollection.AnyAsync(s => s.nim == model.nim && s.status != Cancelled)) throw new KernelConflictException($"{model.nim} already has a sample");
        var sample = new PatientSampleCollection { id_work_order = w.id_work_order, nim = w.nim, status = Started, created_at = DateTime.Now };
        _context.Add(sample);
        // Saved first so the sample gets its id, which the exam rows below need.
        await _context.SaveChangesAsync();
        // One collection row for each exam on the work order, with taken left at its default.
        _context.AddRange(await _context.WorkOrderExam.Where(e => e.id_work_order == w.id_work_order).Select(e => new PatientSampleCollectionExam { id_patient_sample_collection = sample.id_patient_sample_collection, id_work_order_exam = e.id_work_order_exam }).ToListAsync());
        await _context.SaveChangesAsync();
        return new { sample.id_patient_sample_collection, sample.nim, sample.status };
    }

    private async Task Step(string nim, int status, Action<PatientSampleCollection> change)
    {
        var sample = await Current(nim);
        change(sample);
        // Max keeps a later stage: consent given after the questionnaire (status 3) leaves status
        // 3, and SampleUpdateData with Started never moves a sample back.
        sample.status = Math.Max(sample.status, status);
        await _context.SaveChangesAsync();
    }

    public Task UpdateCiSample(SampleQuestionViewModel model) => Step(model.nim, Consent, s => (s.answers_ci, s.consent) = (model.answers, model.consent));

    public Task UpdateTmSample(SampleQuestionViewModel model) => Step(model.nim, Questionnaire, s => s.answers_tm = model.answers);

    /// <summary>Signs the sample off: the exams given were taken, and their specimens are checked on the work order.</summary>
    public async Task UpdateESample(SampleEndViewModel model)
    {
        var sample = await Current(model.nim);
        // Only the consent flag is checked here, not the status reached.
        if (!sample.consent) throw new KernelConflictException("The patient has not given consent");
        var rows = await _context.PatientSampleCollectionExam.Where(x => x.id_patient_sample_collection == sample.id_patient_sample_collection).ToListAsync();
        // Only exams of the sample's own work order are loaded, so ids from other orders in the
        // list get no specimen check.
        var exams = await _context.WorkOrderExam.Where(e => model.id_work_order_exams.Contains(e.id_work_order_exam) && e.id_work_order == sample.id_work_order).ToListAsync();
        // Every row is set, so an exam missing from the list becomes not taken.
        rows.ForEach(r => r.taken = model.id_work_order_exams.Contains(r.id_work_order_exam));
        // An existing specimen date is kept; only an empty one gets the current time.
        exams.ForEach(e => (e.check_specimen, e.date_check_specimen) = (true, e.date_check_specimen ?? DateTime.Now));
        // Step reloads the sample through Current and saves. The rows and exams changed above are
        // tracked on the same context, so that save stores them too.
        await Step(model.nim, Finished, s => { });
    }

    private async Task<string> PatientName(int id_work_order) =>
        WorkOrderService.Name(await (from w in _context.WorkOrder where w.id_work_order == id_work_order join p in _context.Patients on w.id_patient equals p.id_patient select p).FirstOrDefaultAsync());

    /// <summary>The informed consent of the NIM's sample as a PDF under Storage/Temp; returns its file name.</summary>
    public async Task<string> CreateOrDownloadCIPdf(string nim)
    {
        var s = await Current(nim);
        var sheet = new PdfSheet().Line("Informed consent", true).Line($"NIM: {s.nim}").Line($"Patient: {await PatientName(s.id_work_order)}").Line($"Date: {s.created_at:yyyy-MM-dd HH:mm}").Line($"Consent given: {(s.consent ? "yes" : "no")}").Line("");
        // CI answers, a blank line, then TM answers, with each text line becoming one PDF line.
        foreach (var line in $"{s.answers_ci}\n\n{s.answers_tm}".Split('\n')) sheet.Line(line);
        // A new Guid in the name gives every call its own file.
        return sheet.Save("Temp", $"ci-{nim}-{Guid.NewGuid():N}.pdf");
    }

    /// <summary>
    /// The change sets status to 0, and Max(0, 0) keeps it there; Current then skips this sample,
    /// and a new one can be started.
    /// </summary>
    public Task CancelSample(string nim) => Step(nim, Cancelled, s => s.status = Cancelled);

    public async Task<List<ListConsentInformedSample>> ListPatientCISample(string nim, string date_ini, string date_end)
    {
        // A null nim takes the samples of every NIM.
        var q = _context.PatientSampleCollection.Where(s => nim == null || s.nim == nim);
        if (date_ini != null) { var from = WorkOrderService.Day(date_ini); q = q.Where(s => s.created_at >= from); }
        // The end day is included whole, because the bound is the start of the next day.
        if (date_end != null) { var to = WorkOrderService.Day(date_end).AddDays(1); q = q.Where(s => s.created_at < to); }
        var list = (await q.OrderBy(s => s.id_patient_sample_collection).ToListAsync()).Select(s => s.Copy<ListConsentInformedSample>()).ToList();
        // The patient name is queried once for each sample, one after another.
        foreach (var s in list) s.name_patient = await PatientName(s.id_work_order);
        return list;
    }

    public Task SampleUpdateData(SampleUpdateData model) => Step(model.nim, Started, s => s.comments = model.comments);

    public async Task<List<ListPendingSample>> DetailSample(string nim)
    {
        var s = await Current(nim);
        return await (from x in _context.PatientSampleCollectionExam
                      where x.id_patient_sample_collection == s.id_patient_sample_collection
                      join e in _context.WorkOrderExam on x.id_work_order_exam equals e.id_work_order_exam
                      orderby e.id_work_order_exam
                      select new ListPendingSample { id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam, name = e.exam.name, taken = x.taken }).ToListAsync();
    }

    /// <summary>
    /// Loads the order's exams with their return reason's name, which is null when there is none
    /// because of the left join. The where filter then runs in memory, and each row is mapped to T.
    /// </summary>
    private async Task<List<T>> Exams<T>(int id_work_order, Func<ListTrackinReception, bool> where) where T : ListPendingSend, new()
    {
        if (await _context.WorkOrder.FindAsync(id_work_order) == null) throw new KernelNotFoundException("Work order not found");
        return (await (from e in _context.WorkOrderExam
                       where e.id_work_order == id_work_order
                       join r in _context.ReturnReason on e.id_return_reason equals (int?)r.id_return_reason into rs
                       from r in rs.DefaultIfEmpty()
                       orderby e.id_work_order_exam
                       select new ListTrackinReception { id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam, name = e.exam.name, check_specimen = e.check_specimen, date_check_specimen = e.date_check_specimen, is_accepted = e.is_accepted, date_tracking = e.date_tracking, return_reason = r.name }).ToListAsync())
            .Where(where).Select(x => x.Copy(new T())).ToList();
    }

    /// <summary>Exams whose specimen is still to be taken.</summary>
    public Task<List<ListPendingSend>> DetailSendSample1(int id_work_order) => Exams<ListPendingSend>(id_work_order, x => !x.check_specimen);

    /// <summary>Exams taken and not yet received at the laboratory.</summary>
    public Task<List<ListPendingSend>> DetailSendSample2(int id_work_order) => Exams<ListPendingSend>(id_work_order, x => x.check_specimen && x.is_accepted == null);

    /// <summary>Exams accepted or refused at the laboratory.</summary>
    public Task<List<ListTrackinReception>> DetailtrackingReception(int id_work_order) => Exams<ListTrackinReception>(id_work_order, x => x.is_accepted != null);
}
