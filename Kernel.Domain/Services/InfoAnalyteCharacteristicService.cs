/*
 * Keeps analytes and characteristics in one catalogue table, and each public operation passes a
 * fixed is_characteristic flag into shared private create and update paths. Before writing, create
 * and update hand Free a predicate for rows with the same name and kind but another id. The update
 * path checks which exam analytes use the entry before renaming it. Delete checks both exam
 * analytes and app codes before removing anything. Each list method passes a filter predicate to
 * the inherited All, so the filtering is composed into a single query.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Exams;
using Kernel.Domain.DTO.Configuration.InfoAnalytes;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>cat_info_analytes holds both analytes and characteristics; is_characteristic tells them apart.</summary>
public class InfoAnalyteCharacteristicService : SyncedCatalogueService<InfoAnalyte>, IInfoAnalyteCharacteristicService
{
    public InfoAnalyteCharacteristicService(DbContextKernel context) : base(context)
    {
    }

    public Task CreateAnalyte(CreateUpdateAnalyteViewModel model) => Create(model, false);

    public Task<UpdateInfoAnalyteResult> UpdateAnalyte(CreateUpdateAnalyteViewModel model, bool valid_updated) => Update(model, valid_updated, false);

    public Task CreateCharacteristic(CreateUpdateCharacteristicViewModel model) => Create(model, true);

    public Task<UpdateInfoAnalyteResult> UpdateCharacteristic(CreateUpdateCharacteristicViewModel model, bool valid_updated) => Update(model, valid_updated, true);

    public async Task Delete(int id_info_analyte)
    {
        // Both checks run before Remove, so a reference from any exam analyte or from any app code
        // is enough to block the delete.
        if (await _context.Analytes.AnyAsync(x => x.id_info_analyte == id_info_analyte) || await _context.AppCodes.AnyAsync(x => x.id_info_analyte == id_info_analyte))
            throw new KernelConflictException("The analyte is used by an exam or an app code");
        await Remove(id_info_analyte);
    }

    public Task<List<InfoAnalyteCharacteristicView>> ListAnalytes() => All<InfoAnalyteCharacteristicView>(x => !x.is_characteristic);

    public Task<List<InfoAnalyteCharacteristicView>> ListCharacteristics() => All<InfoAnalyteCharacteristicView>(x => x.is_characteristic);

    /// <summary>
    /// Entries are linked to the exam through its analyte rows, and both kinds are returned because
    /// is_characteristic is not filtered here.
    /// </summary>
    public Task<List<InfoAnalyteCharacteristicView>> ListFromExam(int id_exam) =>
        All<InfoAnalyteCharacteristicView>(x => _context.Analytes.Any(a => a.id_exam == id_exam && a.id_info_analyte == x.id_info_analyte));

    // Those measured by an app code method that an active method of the exam uses.
    public Task<List<InfoAnalyteCharacteristicView>> ListFromExamMethods(int id_exam) => All<InfoAnalyteCharacteristicView>(x => _context.ExamMethods.Any(em => em.id_exam == id_exam && em.is_active
        && _context.AppCodeMethods.Any(am => am.id_app_code_method == em.id_app_code_method && _context.AppCodes.Any(a => a.id_app_code == am.id_app_code && a.id_info_analyte == x.id_info_analyte))));

    private async Task Create(CreateUpdateAnalyteViewModel model, bool characteristic)
    {
        // Same compares is_characteristic too, so an analyte and a characteristic may share a
        // name; only a clash within one kind is passed to Free.
        await Free(Same(model, characteristic));
        _context.InfoAnalyte.Add(new InfoAnalyte { name = model.name, is_characteristic = characteristic });
        await _context.SaveChangesAsync();
    }

    // An entry that exams use changes only when valid_updated confirms it; the exams are returned either way.
    private async Task<UpdateInfoAnalyteResult> Update(CreateUpdateAnalyteViewModel model, bool valid_updated, bool characteristic)
    {
        // The row must match both the id and the kind, so an analyte id given to
        // UpdateCharacteristic finds no row of that kind.
        var row = await FindBy(x => x.id_info_analyte == model.id_info_analyte && x.is_characteristic == characteristic);
        await Free(Same(model, characteristic));
        // The distinct ids of the exams using the entry are gathered before deciding, so the
        // caller learns which exams a rename affects even when it is not applied.
        var result = new UpdateInfoAnalyteResult { id_exams = await _context.Analytes.Where(x => x.id_info_analyte == row.id_info_analyte).Select(x => x.id_exam).Distinct().ToListAsync() };
        // The assignment stores the decision in the result. For example, an entry used by exams 3
        // and 7 with valid_updated false gives updated false and no save, while an entry used by
        // no exam is renamed regardless.
        if (result.updated = valid_updated || result.id_exams.Count == 0)
        {
            row.name = model.name;
            await _context.SaveChangesAsync();
        }
        return result;
    }

    /// <summary>
    /// This is the clash predicate: same name and same kind, excluding the row being updated.
    /// </summary>
    private static Expression<Func<InfoAnalyte, bool>> Same(CreateUpdateAnalyteViewModel model, bool characteristic) =>
        x => x.name == model.name && x.is_characteristic == characteristic && x.id_info_analyte != model.id_info_analyte;
}
