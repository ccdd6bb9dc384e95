/*
 * Reads a work order by its nim together with its patient and exam rows, and moves each exam row
 * through two steps: check_specimen marks the specimen as taken, then Track sets is_accepted with
 * a date and, for a refusal, a return reason. Track refuses to act on an exam that is not checked,
 * so the check step must come before acceptance or refusal. The batch methods change the tracked
 * rows in a loop and call SaveChangesAsync once at the end; if one item throws, that call is never
 * reached, so none of the batch is written by it.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Sass;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// The sample-tracking client: a work order's exams are checked when their specimen is taken (phlebotomy),
/// then accepted or refused (with a return reason) when they reach the laboratory.
/// </summary>
public class SassService : ISassService
{
    private readonly DbContextKernel _context;

    public SassService(DbContextKernel context)
    {
        _context = context;
    }

    /// <summary>
    /// Left joins to the order's profile rows and profiles, so an exam ordered on its own still
    /// appears, with id_profile and profile null. The method is internal static so callers can run
    /// it against their own context.
    /// </summary>
    internal static IQueryable<ListExamAndProfile> Exams(DbContextKernel context, int id_work_order) =>
        from e in context.WorkOrderExam
        where e.id_work_order == id_work_order
        join wp in context.WorkOrderProfile on e.id_work_order_profile equals (int?)wp.id_work_order_profile into wps
        from wp in wps.DefaultIfEmpty()
        join p in context.Profiles on wp.id_profile equals p.id_profile into ps
        from p in ps.DefaultIfEmpty()
        orderby e.id_work_order_exam
        select new ListExamAndProfile { id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam, name = e.exam.name, id_profile = (int?)wp.id_profile, profile = p.name, check_specimen = e.check_specimen, is_accepted = e.is_accepted };

    /// <summary>
    /// The work order is matched by nim and inner-joined to its patient, so an order whose patient
    /// row is missing also throws not found.
    /// </summary>
    private async Task<T> Data<T>(string nim, bool pending) where T : ResponseViewModel, new()
    {
        var row = await (from w in _context.WorkOrder where w.nim == nim join p in _context.Patients on w.id_patient equals p.id_patient select new { w, p }).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("Work order not found");
        // The work order is copied onto the new T first, and the patient is copied onto that
        // result second.
        var data = row.p.Copy(row.w.Copy(new T()));
        data.name_patient = WorkOrderService.Name(row.p);
        // With pending set, exams whose is_accepted is false or null are kept, so refused exams
        // count as pending as well as untracked ones.
        data.exams = await Exams(_context, row.w.id_work_order).Where(e => !pending || e.is_accepted != true).ToListAsync();
        return data;
    }

    public Task<ResponseViewModel> GetDataFromNim(DataModel model) => Data<ResponseViewModel>(model.nim, false);

    /// <summary>As GetDataFromNim, with only the exams not yet accepted at the laboratory.</summary>
    public Task<ResponseViewModel> GetDataNim(DataModel model) => Data<ResponseViewModel>(model.nim, true);

    public async Task<ResponsePatientSample> GetDataFromPatient(DataModel model)
    {
        var data = await Data<ResponsePatientSample>(model.nim, false);
        // Takes the newest collection for the nim by highest id, skipping cancelled ones; with
        // none, the three sample fields keep whatever Data left in them.
        var sample = await _context.PatientSampleCollection.Where(s => s.nim == model.nim && s.status != SampleService.Cancelled).OrderByDescending(s => s.id_patient_sample_collection).FirstOrDefaultAsync();
        if (sample != null) (data.id_patient_sample_collection, data.status, data.consent) = (sample.id_patient_sample_collection, sample.status, sample.consent);
        return data;
    }

    /// <summary>The patient brought the samples: every exam of the order not yet checked is.</summary>
    public async Task<ResponsePatientSample> PatientSendSample(DataModel model)
    {
        // Only exams not yet checked are touched, so exams checked earlier keep their original
        // check date.
        var w = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == model.nim) ?? throw new KernelNotFoundException("Work order not found");
        foreach (var e in await _context.WorkOrderExam.Where(e => e.id_work_order == w.id_work_order && !e.check_specimen).ToListAsync())
            (e.check_specimen, e.date_check_specimen) = (true, DateTime.Now);
        await _context.SaveChangesAsync();
        // The response is read again after the save, so it shows the new check flags.
        return await GetDataFromPatient(model);
    }

    public async Task<List<ListExamAndProfile>> ListProfileAndExamsSample(int id_work_order)
    {
        // Checked first so that an unknown order throws instead of returning an empty list.
        if (await _context.WorkOrder.FindAsync(id_work_order) == null) throw new KernelNotFoundException("Work order not found");
        return await Exams(_context, id_work_order).ToListAsync();
    }

    private async Task<WorkOrderExam> Exam(int id_work_order_exam) =>
        await _context.WorkOrderExam.FindAsync(id_work_order_exam) ?? throw new KernelNotFoundException($"Exam {id_work_order_exam} of a work order not found");

    /// <summary>
    /// Matches the exam by its catalogue id inside the order that has this nim; if the order holds
    /// that exam twice, one of the rows is taken with no set order.
    /// </summary>
    private async Task<WorkOrderExam> Exam(string nim, int id_exam) =>
        await _context.WorkOrderExam.FirstOrDefaultAsync(e => e.id_exam == id_exam && _context.WorkOrder.Any(w => w.id_work_order == e.id_work_order && w.nim == nim)) ?? throw new KernelNotFoundException($"Exam {id_exam} of {nim} not found");

    /// <summary>
    /// Tracking an exam again overwrites its earlier result and date. An acceptance clears the
    /// return reason even if one was sent; a refusal needs a reason id that exists.
    /// </summary>
    private async Task Track(WorkOrderExam e, bool accepted, int? id_return_reason)
    {
        if (!e.check_specimen) throw new KernelConflictException($"The specimen of exam {e.id_work_order_exam} was not taken");
        if (!accepted && (id_return_reason == null || await _context.ReturnReason.FindAsync(id_return_reason) == null)) throw new KernelConflictException("A refused specimen needs a return reason");
        (e.is_accepted, e.date_tracking, e.id_return_reason) = (accepted, DateTime.Now, accepted ? null : id_return_reason);
    }

    /// <summary>
    /// Each item is looked up by id_work_order_exam, so an unknown id throws before the save.
    /// Unchecking also clears the check date.
    /// </summary>
    public async Task<string> CheckSpecimenFlebotomia(List<ListCheckSpecimen> model)
    {
        foreach (var c in model)
        {
            var e = await Exam(c.id_work_order_exam);
            (e.check_specimen, e.date_check_specimen) = (c.check_specimen, c.check_specimen ? DateTime.Now : null);
        }
        await _context.SaveChangesAsync();
        // The counts come from the input list: three items with two set to true give "2 checked, 1
        // unchecked".
        return $"{model.Count(c => c.check_specimen)} checked, {model.Count(c => !c.check_specimen)} unchecked";
    }

    public async Task<string> AcceptTracking(List<ListAcceptRefused> model)
    {
        // Every item goes through Track, so an unchecked specimen or a refusal without a valid
        // reason stops the whole batch before the save.
        foreach (var a in model) await Track(await Exam(a.id_work_order_exam), a.is_accepted, a.id_return_reason);
        await _context.SaveChangesAsync();
        return $"{model.Count(a => a.is_accepted)} accepted, {model.Count(a => !a.is_accepted)} refused";
    }

    /// <summary>Refuses every taken specimen of each order at once and records why.</summary>
    public async Task CreateRefusedGlobal(List<CreateViewRefusedGlobal> model, int user)
    {
        // Only exams whose specimen was taken are refused. An order with no taken exams still gets
        // a CancellationsGlobales row, and its return reason is then not checked against
        // ReturnReason.
        foreach (var r in model)
        {
            if (await _context.WorkOrder.FindAsync(r.id_work_order) == null) throw new KernelNotFoundException("Work order not found");
            foreach (var e in await _context.WorkOrderExam.Where(e => e.id_work_order == r.id_work_order && e.check_specimen).ToListAsync()) await Track(e, false, r.id_return_reason);
            _context.Add(new CancellationsGlobales { id_work_order = r.id_work_order, id_return_reason = r.id_return_reason, id_user = user, comments = r.comments, created_at = DateTime.Now });
        }
        await _context.SaveChangesAsync();
    }

    public async Task<string> RefusedSample2(List<ListAcceptRefused2> model)
    {
        // Exams are found by nim and catalogue exam id instead of by work order exam id.
        foreach (var r in model) await Track(await Exam(r.nim, r.id_exam), false, r.id_return_reason);
        await _context.SaveChangesAsync();
        return $"{model.Count} refused";
    }

    /// <summary>Microbiology samples reach the laboratory: their exams are taken and accepted at once.</summary>
    public async Task<string> MicSample(List<ListMicDetail> model)
    {
        // Each exam is marked taken before Track runs, because Track refuses an unchecked
        // specimen; a check date that is already set is kept.
        foreach (var m in model)
        {
            if (!await _context.WorkOrder.AnyAsync(w => w.nim == m.nim && w.is_micro)) throw new KernelConflictException($"{m.nim} is not a microbiology work order");
            var e = await Exam(m.nim, m.id_exam);
            (e.check_specimen, e.date_check_specimen) = (true, e.date_check_specimen ?? DateTime.Now);
            await Track(e, true, null);
        }
        await _context.SaveChangesAsync();
        return $"{model.Count} received";
    }
}
