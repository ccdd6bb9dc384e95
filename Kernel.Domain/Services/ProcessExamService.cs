/*
 * Lists work orders, by creation dates or by NIM range, with counts of all, validated and released
 * exams. It also groups one order's exams by order profile, moves validated exams back to
 * captured, and authorises orders by handing each to ExamService.ReleaseAll. The listings share
 * the Results projection. The reverts share Unvalidate, which clears the analytes' validation and
 * sets each exam's status through ExamService. Methods given a work order id call the inherited
 * Find on it before anything else.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ProcessExam;
using Kernel.Domain.DTO.Configuration.ResultCapture;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Work orders to process, listed by date or NIM range with their exams' statuses (3 captured, 4 validated,
    /// 5 released); authorising releases their validated exams, removing validation takes exams back to captured.
    /// </summary>
    public class ProcessExamService : CatalogueService<WorkOrder>, IProcessExamService
    {
        private const int Captured = 3, Validated = 4, Released = 5;
        private readonly ExamService _exams;

        public ProcessExamService(DbContextKernel context) : base(context)
        {
            // ExamService works on this same context, so the analyte changes made here and its
            // status changes are tracked together.
            _exams = new ExamService(context);
        }

        public Task<List<ResultWorkOrders>> ListNims(GetListNim model)
        {
            // date_to is widened to the next midnight and used as an exclusive bound, so the whole
            // of that day is included; date_from is used with whatever time it carries.
            var to = model.date_to.Date.AddDays(1);
            // The optional status filter keeps an order when at least one of its exams has that
            // status.
            return Results(_context.WorkOrder.Where(w => w.created_at >= model.date_from && w.created_at < to && (model.id_branch == null || w.id_branch == model.id_branch)
                && (model.id_estatus_exam == null || _context.WorkOrderExam.Any(e => e.id_work_order == w.id_work_order && e.id_estatus_exam == model.id_estatus_exam))));
        }

        /// <summary>
        /// Inclusive at both ends and compared as text, so NIMs of unequal length compare character
        /// by character.
        /// </summary>
        public Task<List<ResultWorkOrders>> ListNimsFromRangeNim(DataFromRangeNim2 model) =>
            Results(_context.WorkOrder.Where(w => string.Compare(w.nim, model.nim_from) >= 0 && string.Compare(w.nim, model.nim_to) <= 0));

        public async Task<List<ListProfilesAndExams>> ListProfileAndExams(int id_work_order)
        {
            await Find(id_work_order);
            var exams = await _context.WorkOrderExam.Where(x => x.id_work_order == id_work_order).OrderBy(x => x.id_work_order_exam).Select(x => new
            {
                x.id_work_order_profile,
                item = new ExamToProcess { id_work_order_exam = x.id_work_order_exam, id_exam = x.id_exam, name = x.exam.name, id_estatus_exam = x.id_estatus_exam }
            }).ToListAsync();
            var ids = exams.Select(x => x.id_work_order_profile ?? 0).ToList();
            var names = await _context.WorkOrderProfile.Where(w => ids.Contains(w.id_work_order_profile))
                .Join(_context.Profiles, w => w.id_profile, p => p.id_profile, (w, p) => new { w.id_work_order_profile, p.name }).ToDictionaryAsync(x => x.id_work_order_profile, x => x.name);
            // Exams of one order profile share a key and become one entry named after the profile;
            // an exam outside any profile keys on its own id and stands alone under its own name.
            // Exams A and B in order profile 7 plus a loose exam C give two entries: profile 7
            // with A and B, and C by itself. Entries keep the order of each one's first exam by
            // id.
            return exams.GroupBy(x => new { x.id_work_order_profile, id = x.id_work_order_profile == null ? x.item.id_work_order_exam : 0 }).Select(g => new ListProfilesAndExams
            {
                id_work_order_profile = g.Key.id_work_order_profile,
                name = g.Key.id_work_order_profile is int p ? names.GetValueOrDefault(p) : g.First().item.name,
                exams = g.Select(x => x.item).ToList()
            }).ToList();
        }

        public async Task RemoveValidation(List<ListRemoveValidation> model, int id_work_order, int userId)
        {
            await Find(id_work_order);
            var ids = model.Select(m => m.id_work_order_exam).ToList();
            // Ids that are not exams of this order are ignored.
            await Unvalidate(_context.WorkOrderExam.Where(x => x.id_work_order == id_work_order && ids.Contains(x.id_work_order_exam)), userId);
        }

        // An exam of a profile takes the whole profile back with it.
        public async Task RemoveValidationFromExamOrProfile(int id_work_order_exam, int userId)
        {
            var woe = await _context.WorkOrderExam.FindAsync(id_work_order_exam) ?? throw new KernelNotFoundException("Work order exam not found");
            // && binds tighter than ||, so this matches the exam itself, or every exam sharing its
            // order profile when it has one.
            await Unvalidate(_context.WorkOrderExam.Where(x => x.id_work_order_exam == id_work_order_exam || woe.id_work_order_profile != null && x.id_work_order_profile == woe.id_work_order_profile), userId);
        }

        public async Task Authorized(List<int> work_orders, int userId)
        {
            // Every order is looked up before any is released.
            foreach (var id in work_orders) await Find(id);
            foreach (var id in work_orders) await _exams.ReleaseAll(new ReleaseWorkOrder { id_work_order = id }, userId);
        }

        private Task<List<ResultWorkOrders>> Results(IQueryable<WorkOrder> orders) => orders.OrderBy(w => w.nim).Select(w => new ResultWorkOrders
        {
            id_work_order = w.id_work_order, nim = w.nim, id_patient = w.id_patient, created_at = w.created_at,
            patient = _context.Patients.Where(p => p.id_patient == w.id_patient).Select(p => p.name).FirstOrDefault(),
            exams = _context.WorkOrderExam.Count(e => e.id_work_order == w.id_work_order),
            validated = _context.WorkOrderExam.Count(e => e.id_work_order == w.id_work_order && e.id_estatus_exam == Validated),
            released = _context.WorkOrderExam.Count(e => e.id_work_order == w.id_work_order && e.id_estatus_exam == Released)
        }).ToListAsync();

        // Validated exams go back to captured: their values lose the validation user and date, and each exam's log gains the entry.
        private async Task Unvalidate(IQueryable<WorkOrderExam> query, int id_user)
        {
            // Only exams validated now are taken; captured or released exams in the query are left
            // alone.
            var exams = await query.Where(x => x.id_estatus_exam == Validated).ToListAsync();
            if (exams.Count == 0) throw new KernelConflictException("There is no validated exam");
            var ids = exams.Select(x => x.id_work_order_exam).ToList();
            foreach (var v in await _context.WorkOrderExamAnalyte.Where(v => _context.WorkOrderExamResult.Any(r => r.id_work_order_exam_result == v.id_work_order_exam_result && ids.Contains(r.id_work_order_exam))).ToListAsync())
                (v.id_user_validation, v.date_validation) = (null, null);
            foreach (var woe in exams) await _exams.Status(woe, Captured, id_user);
        }
    }
}
