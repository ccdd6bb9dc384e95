using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.Bacteriums;
using Kernel.Domain.DTO.Configuration.ResultCapture;
using Kernel.Domain.DTO.Configuration.WorkOrderExams;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Kernel.Entities.Configuration.Micro;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services.Micro;

/// <summary>
/// Bacteria and their antibiograms. A bacterium found in a work order exam is captured as a result of that exam
/// with id_mic_bacterium set; its analytes are the readings taken for it.
/// </summary>
public class BacteriumService : CatalogueService<Bacterium>, IBacteriumService
{
    public BacteriumService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(BacteriumViewModel model) => await Link((await Add(model)).id_mic_bacterium, model.antibiograms);

    public async Task Update(BacteriumViewModel model)
    {
        await Change(model.id_mic_bacterium, model);
        await Link(model.id_mic_bacterium, model.antibiograms);
    }

    public async Task<List<BacteriumViewModel>> List()
    {
        var links = await _context.BacteriumAntibiogram.Where(l => _context.Antibiogram.Any(a => a.id_mic_antibiogram == l.id_mic_antibiogram)).ToListAsync();
        return (await _context.Bacterium.ToListAsync()).Select(b => b.Copy(new BacteriumViewModel { antibiograms = links.Where(l => l.id_mic_bacterium == b.id_mic_bacterium).Select(l => l.id_mic_antibiogram).ToList() })).ToList();
    }

    public Task Delete(int id_mic_bacterium) => Remove(id_mic_bacterium);

    public async Task DeleteBacteriumInCapture(int id_work_order_exam, int id_mic_bacterium)
    {
        var results = await Captured(new WorkOrderExamBacterium { id_work_order_exam = id_work_order_exam, id_mic_bacterium = id_mic_bacterium });
        var ids = results.Select(r => r.id_work_order_exam_result).ToList();
        _context.RemoveRange(_context.WorkOrderExamAnalyte.Where(a => ids.Contains(a.id_work_order_exam_result)));
        _context.RemoveRange(results);
        await _context.SaveChangesAsync();
    }

    // Marks the readings of every bacterium captured in the exam as validated by the user; the exam is validated once none of its values is left.
    public async Task ValidateBacterium(ReleaseExam releaseExam, int id_usuario)
    {
        var ids = (await Captured(new WorkOrderExamBacterium { id_work_order_exam = releaseExam.id_work_order_exam })).Select(r => r.id_work_order_exam_result).ToList();
        await new ExamService(_context).Validate(await _context.WorkOrderExam.FindAsync(releaseExam.id_work_order_exam), await _context.WorkOrderExamAnalyte.Where(a => ids.Contains(a.id_work_order_exam_result)).ToListAsync(), id_usuario);
    }

    private Task Link(int id, List<int> antibiograms) =>
        _context.Relink<BacteriumAntibiogram>(x => x.id_mic_bacterium == id, antibiograms.Select(a => new BacteriumAntibiogram { id_mic_bacterium = id, id_mic_antibiogram = a }));

    // The bacterium results of an exam that is not released.
    private async Task<List<WorkOrderExamResult>> Captured(WorkOrderExamBacterium key)
    {
        await new ExamService(_context).Open(key.id_work_order_exam);
        var results = await _context.WorkOrderExamResult.Where(r => r.id_work_order_exam == key.id_work_order_exam && r.id_mic_bacterium != null
            && (key.id_mic_bacterium == null || r.id_mic_bacterium == key.id_mic_bacterium)).ToListAsync();
        return results.Count > 0 ? results : throw new KernelNotFoundException("No bacterium is captured in the exam");
    }
}
