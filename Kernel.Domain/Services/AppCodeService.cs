/*
 * Maintains analyzer codes (the text a machine model uses for an analyte) and the method active
 * for each code, and answers lookups between work orders, exams and codes. Create and Update first
 * run Check, then save the row, then call SetMethod. Check requires the machine model and analyte
 * to exist and passes Free the other codes of that model with the same text. The lookups join
 * AppCodes with Analytes, which ties analytes to exams, and filter on the machine model, so codes
 * of other models never appear.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis;
using Kernel.Domain.DTO.Apis.AppCodesApi;
using Kernel.Domain.DTO.Configuration.AppCodes;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class AppCodeService : SyncedCatalogueService<AppCode>, IAppCodeService
{
    public AppCodeService(DbContextKernel context) : base(context)
    {
    }

    public async Task Create(AppCodeView model)
    {
        // Zeroing the key means Check's predicate excludes no existing row, and the new row gets a
        // generated id instead of the caller's.
        model.id_app_code = 0;
        await Check(model);
        // SetMethod needs the key of the saved row, so Add must finish first.
        await SetMethod((await Add(model)).id_app_code, model.id_method);
    }

    public async Task Update(AppCodeView model)
    {
        await Check(model);
        await Change(model.id_app_code, model);
        await SetMethod(model.id_app_code, model.id_method);
    }

    public Task<List<AppCodeListView>> ListAnalytes() => (from a in _context.AppCodes
        join m in _context.MachineModel on a.id_machine_model equals m.id_machine_model
        join i in _context.InfoAnalyte on a.id_info_analyte equals i.id_info_analyte
        select new AppCodeListView
        {
            id_app_code = a.id_app_code, id_machine_model = a.id_machine_model, id_info_analyte = a.id_info_analyte, code = a.code, brand = m.brand, model = m.model, analyte = i.name,
            id_method = _context.AppCodeMethods.Where(x => x.id_app_code == a.id_app_code && x.is_active).Select(x => (int?)x.id_method).FirstOrDefault()
        }).ToListAsync();

    public Task Delete(int id_app_code) => Remove(id_app_code);

    public Task<List<AppCodesInterfaz>> ListInterfaceAppCodes(int id_machine_model) => (from a in _context.AppCodes
        where a.id_machine_model == id_machine_model
        join i in _context.InfoAnalyte on a.id_info_analyte equals i.id_info_analyte
        select new AppCodesInterfaz { id_app_code = a.id_app_code, code = a.code, id_info_analyte = i.id_info_analyte, analyte = i.name }).ToListAsync();

    public async Task UpdateCodeApp(UpdateAppCodeView model)
    {
        var row = await Find(model.id_app_code);
        // The clash test uses the stored row's machine model, since the request only carries the
        // new code text.
        await Free(x => x.id_machine_model == row.id_machine_model && x.code == model.code && x.id_app_code != row.id_app_code);
        row.code = model.code;
        await _context.SaveChangesAsync();
    }

    // The codes that the analyzer model gives the analytes of each exam.
    public async Task<List<ListAppCodesExams>> ListAppCodesExam(List<GetListAppCodes> model)
    {
        var result = new List<ListAppCodesExams>();
        // Runs one query per requested exam and model pair. An exam whose analytes have no code
        // for that model adds nothing, and a repeated pair adds its rows twice.
        foreach (var m in model)
            result.AddRange(await (from an in _context.Analytes
                where an.id_exam == m.id_exam
                join a in _context.AppCodes on an.id_info_analyte equals a.id_info_analyte
                where a.id_machine_model == m.id_machine_model
                join i in _context.InfoAnalyte on a.id_info_analyte equals i.id_info_analyte
                select new ListAppCodesExams { id_exam = m.id_exam, id_machine_model = m.id_machine_model, id_info_analyte = i.id_info_analyte, analyte = i.name, code = a.code }).ToListAsync());
        return result;
    }

    // The codes the analyzer model must run for the exams of the work order with this NIM.
    public async Task<ResponseViewAppCodePatient> ListAppCodeByPatient(ModelAppCodeByNim model)
    {
        var order = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == model.nim) ?? throw new KernelNotFoundException("Work order not found");
        // Only the first order with the NIM is used, and Distinct keeps one entry per code when
        // several exams of the order share an analyte.
        return new ResponseViewAppCodePatient
        {
            nim = order.nim, id_patient = order.id_patient, id_machine_model = model.id_machine_model,
            codes = await (from e in _context.WorkOrderExam
                where e.id_work_order == order.id_work_order
                join an in _context.Analytes on e.id_exam equals an.id_exam
                join a in _context.AppCodes on an.id_info_analyte equals a.id_info_analyte
                where a.id_machine_model == model.id_machine_model
                select a.code).Distinct().ToListAsync()
        };
    }

    // The exams with an analyte that the analyzer model reports under one of the codes.
    public async Task<ListToExamByAppCodes> ListExamsByAppCode(ModelViewByAppCode model) => new ListToExamByAppCodes
    {
        id_machine_model = model.id_machine_model, codes = model.codes,
        id_exams = await (from a in _context.AppCodes
            where a.id_machine_model == model.id_machine_model && model.codes.Contains(a.code)
            join an in _context.Analytes on a.id_info_analyte equals an.id_info_analyte
            select an.id_exam).Distinct().ToListAsync()
    };

    private async Task Check(AppCodeView model)
    {
        if (!await _context.MachineModel.AnyAsync(x => x.id_machine_model == model.id_machine_model) || !await _context.InfoAnalyte.AnyAsync(x => x.id_info_analyte == model.id_info_analyte))
            throw new KernelNotFoundException("Machine model or analyte not found");
        // For an update the row's own id is left out, so saving a code with its text unchanged
        // does not match itself.
        await Free(x => x.id_machine_model == model.id_machine_model && x.code == model.code && x.id_app_code != model.id_app_code);
    }

    // The method given becomes the code's only active one.
    private async Task SetMethod(int id_app_code, int? id_method)
    {
        // A null method leaves every existing link of the code untouched.
        if (id_method == null) return;
        var rows = await _context.AppCodeMethods.Where(x => x.id_app_code == id_app_code).ToListAsync();
        // Each link becomes active only if it points to the given method. For example, links to
        // methods 2 and 5 with id_method 5 end with 2 inactive and 5 active.
        rows.ForEach(x => x.is_active = x.id_method == id_method);
        // When no link to the method exists yet, one is added as active, after the loop has turned
        // every other link off.
        if (!rows.Any(x => x.is_active)) _context.AppCodeMethods.Add(new AppCodeMethod { id_app_code = id_app_code, id_method = id_method.Value, is_active = true });
        await _context.SaveChangesAsync();
    }
}
