/*
 * Works on imaging results for a work order found by its NIM, with at most one result text per
 * work order exam. Results is the shared left join from the order's exams to their imaging rows,
 * where the imaging side is null for exams with nothing captured. Capture writes the text for one
 * exam. Release stamps every captured but unreleased result at once. Both save their changes and
 * then return a fresh GetDataFromNim view of the same order. Once a result is released, capture
 * refuses to overwrite it.
 */
using Kernel.Data;
using Kernel.Domain.DTO;
using Kernel.Domain.DTO.Apis.Imagenology;
using Kernel.Domain.DTO.Configuration.Imagenology;
using Kernel.Domain.Entities.Configuration;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>Imaging results, one text per work order exam, captured and then released by the NIM of the work order.</summary>
public class ImagenologyService : IImagenologyService
{
    private readonly DbContextKernel _context;

    public ImagenologyService(DbContextKernel context)
    {
        _context = context;
    }

    public async Task<ImagenologyViewModel> GetDataFromNim(string nim)
    {
        // Takes the first work order with this NIM and throws KernelNotFoundException when there
        // is none.
        var order = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == nim) ?? throw new KernelNotFoundException("Work order not found");
        return new ImagenologyViewModel
        {
            id_work_order = order.id_work_order, nim = order.nim, id_patient = order.id_patient,
            exams = await (from e in _context.WorkOrderExam
                where e.id_work_order == order.id_work_order
                join i in _context.WorkOrderExamImagenology on e.id_work_order_exam equals i.id_work_order_exam into results
                from i in results.DefaultIfEmpty()
                select new ImagenologyExam { id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam, result = i.result, released_at = i.released_at }).ToListAsync()
        };
    }

    public async Task<ImagenologyViewModel> CaptureResultsFromNim(CaptureResultsFromNim model, int user)
    {
        // The exam must belong to the work order with this NIM, and an unknown NIM also ends here.
        // When the exam has no imaging row yet, e is set and i is null.
        var exam = await Results(model.nim).FirstOrDefaultAsync(x => x.e.id_exam == model.id_exam) ?? throw new KernelNotFoundException("The exam is not in this work order");
        // Once released_at is set the result is locked, and a new capture throws
        // KernelConflictException.
        if (exam.i?.released_at != null) throw new KernelConflictException("The exam is already released");
        // Reuses the exam's existing imaging row, or else stages a new one linked to the work
        // order exam. In both cases the result text and the capturing user are then overwritten.
        var row = exam.i ?? _context.WorkOrderExamImagenology.Add(new WorkOrderExamImagenology { id_work_order_exam = exam.e.id_work_order_exam }).Entity;
        (row.result, row.id_user) = (model.result, user);
        await _context.SaveChangesAsync();
        return await GetDataFromNim(model.nim);
    }

    public async Task<ImagenologyViewModel> ReleaseExamFromNim(string nim, int user)
    {
        // Picks only rows that are captured but not yet released. Exams without an imaging row,
        // and rows already released, are skipped.
        var rows = await Results(nim).Where(x => x.i != null && x.i.released_at == null).Select(x => x.i).ToListAsync();
        // Throws KernelConflictException when nothing is waiting for release, which includes an
        // unknown NIM or a fully released order.
        if (rows.Count == 0) throw new KernelConflictException("No captured result waits for release");
        // Every picked row gets the same releasing user and local timestamp, and one save writes
        // them all.
        rows.ForEach(x => (x.released_at, x.id_user_release) = (DateTime.Now, user));
        await _context.SaveChangesAsync();
        return await GetDataFromNim(nim);
    }

    /// <summary>
    /// Lists every imaging row across all work orders, released or not, along with its NIM. The
    /// inner joins leave out exams that have no imaging row.
    /// </summary>
    public Task<List<ListExamImagenology>> ListExamsImagenoly() => (from i in _context.WorkOrderExamImagenology
        join e in _context.WorkOrderExam on i.id_work_order_exam equals e.id_work_order_exam
        join o in _context.WorkOrder on e.id_work_order equals o.id_work_order
        select new ListExamImagenology { nim = o.nim, id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam, result = i.result, released_at = i.released_at }).ToListAsync();

    /// <summary>
    /// The left join keeps every exam of the matching order. For example, an order with three
    /// exams, one of them captured, yields three pairs, and two of them have a null i.
    /// </summary>
    private IQueryable<ExamResult> Results(string nim) => from o in _context.WorkOrder
        where o.nim == nim
        join e in _context.WorkOrderExam on o.id_work_order equals e.id_work_order
        join i in _context.WorkOrderExamImagenology on e.id_work_order_exam equals i.id_work_order_exam into results
        from i in results.DefaultIfEmpty()
        select new ExamResult { e = e, i = i };

    /// <summary>
    /// Pairs each work order exam with its imaging row, which may be null, so the methods above can
    /// filter on either side and change the imaging row directly.
    /// </summary>
    private class ExamResult
    {
        public WorkOrderExam e { get; set; }
        public WorkOrderExamImagenology i { get; set; }
    }
}
