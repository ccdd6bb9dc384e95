/*
 * Processes as a CatalogueService catalogue, plus their links to sections and to exams and the
 * users of a section. Each link save replaces the whole set for its section or exam, and the
 * lookups filter processes through those link tables.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Processes;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// Processes that samples go through, and which of them each section and each exam uses.
/// </summary>
public class ProcessService : CatalogueService<Process>, IProcessService
{
    public ProcessService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(ProcessModel model) => Add(model);

    public Task Update(ProcessModel model) => Change(model.id_process, model);

    public Task<List<ProcessModel>> List() => All<ProcessModel>();

    public Task Delete(int id_area) => Remove(id_area);

    // The processes given become the section's only ones.
    public async Task SaveProccesInSection(SectionProcessModel model)
    {
        // Removal and additions go out in one SaveChangesAsync; Distinct turns [2, 2, 5] into two
        // rows, and an empty list leaves the section with no processes.
        _context.SectionProcesses.RemoveRange(_context.SectionProcesses.Where(x => x.id_section == model.id_section));
        _context.SectionProcesses.AddRange(model.processes.Distinct().Select(id => new SectionProcess { id_section = model.id_section, id_process = id }));
        await _context.SaveChangesAsync();
    }

    // With enable_reception only the processes done at reception.
    public Task<List<ProcessModel>> GetProccessInSection(int id_section, bool enable_reception) =>
        All<ProcessModel>(p => (!enable_reception || p.enable_reception) && _context.SectionProcesses.Any(x => x.id_section == id_section && x.id_process == p.id_process));

    public async Task SaveOrUpdateProccesesInExam(SectionProcessModel model)
    {
        // Same replacement for the exam, keyed by model.id_exam of the same SectionProcessModel.
        _context.ExamProcess.RemoveRange(_context.ExamProcess.Where(x => x.id_exam == model.id_exam));
        _context.ExamProcess.AddRange(model.processes.Distinct().Select(id => new ExamProcess { id_exam = model.id_exam, id_process = id }));
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// A process is listed when an ExamProcess row ties it to the exam.
    /// </summary>
    public Task<List<ProcessModel>> GetProccessInExam(int id_exam) => All<ProcessModel>(p => _context.ExamProcess.Any(x => x.id_exam == id_exam && x.id_process == p.id_process));

    /// <summary>
    /// Inner join: a section link whose user is not found in Users yields no entry.
    /// </summary>
    public Task<List<UserSectionViewModel>> GetUsersFromSection(int id_section) =>
        (from s in _context.UserSections.Where(x => x.id_section == id_section)
         join u in _context.Users on s.id_user equals u.id_user
         select new UserSectionViewModel { id_user = u.id_user, username = u.username, name = u.name }).ToListAsync();
}
