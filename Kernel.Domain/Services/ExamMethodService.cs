/*
 * Keeps the methods each exam can be run by, and the machine models attached to them. Only the
 * first method created for an exam starts active. ChangeDefaultMethod later moves that single
 * active flag among the exam's methods, and ExamService.UpdateMethodExam reads it to stamp a work
 * order exam. List and MethodsFromExam share the View projection, which adds the exam and method
 * names.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.ExamMethods;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

/// <summary>
/// The methods an exam is run by; the active one is the exam's default, the one results are written with.
/// </summary>
public class ExamMethodService : CatalogueService<ExamMethod>, IExamMethodService
{
    public ExamMethodService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<ExamMethodViewModel>> List() => View(_context.ExamMethods);

    public Task<List<ExamMethodViewModel>> MethodsFromExam(int id_exam) => View(_context.ExamMethods.Where(x => x.id_exam == id_exam));

    // The first method of an exam becomes its default.
    public async Task<ExamMethodViewModel> Create(CreateViewModel model)
    {
        if (!await _context.Exams.AnyAsync(x => x.id_exam == model.id_exam)) throw new KernelNotFoundException("Exam not found");
        // It is a duplicate only when exam, method and app code method all match, so the same
        // method with another app code is accepted.
        if (await _context.ExamMethods.AnyAsync(x => x.id_exam == model.id_exam && x.id_method == model.id_method && x.id_app_code_method == model.id_app_code_method))
            throw new KernelConflictException("The exam already has this method");
        // The check runs before the row is added, so it sees only earlier methods. No earlier
        // method gives is_active true.
        var row = model.Copy(new ExamMethod { is_active = !await _context.ExamMethods.AnyAsync(x => x.id_exam == model.id_exam) });
        _context.ExamMethods.Add(row);
        await _context.SaveChangesAsync();
        return row.Copy<ExamMethodViewModel>();
    }

    public Task Update(UpdateViewModel model) => Change(model.id_exam_method, model);

    public async Task Delete(int id_exam_method)
    {
        _context.ExamMethods.Remove(await Find(id_exam_method));
        await _context.SaveChangesAsync();
    }

    public async Task ChangeDefaultMethod(int id_exam_method)
    {
        var row = await Find(id_exam_method);
        // Every method of the exam is loaded and rewritten, so the chosen one ends up the only
        // active one. With methods 7, 8 and 9 and id 8, only 8 keeps is_active.
        await _context.ExamMethods.Where(x => x.id_exam == row.id_exam).ForEachAsync(x => x.is_active = x.id_exam_method == id_exam_method);
        await _context.SaveChangesAsync();
    }

    public async Task<AppCodeMethodView> AddExamMethodMachine(AppCodeMethodView model)
    {
        // Awaited only for Find's lookup of the method; its result is not kept.
        await Find(model.id_exam_method);
        var row = model.Copy(new ExamMethodMachineModel());
        _context.ExamMethodMachineModel.Add(row);
        await _context.SaveChangesAsync();
        // Copied back after the save, so the caller also gets the key the database gave the row.
        return row.Copy(model);
    }

    public async Task<AppCodeMethodView> UpdateExamMethodMachine(AppCodeMethodView model)
    {
        model.Copy(await _context.ExamMethodMachineModel.FindAsync(model.id_exam_method_machine_model) ?? throw new KernelNotFoundException("Machine of the method not found"));
        await _context.SaveChangesAsync();
        return model;
    }

    /// <summary>
    /// The exam join is inner, so a method row whose exam is missing drops out. The method join is
    /// left, so method is null when no Methods row matches id_method.
    /// </summary>
    private Task<List<ExamMethodViewModel>> View(IQueryable<ExamMethod> rows) =>
        (from x in rows
         join e in _context.Exams on x.id_exam equals e.id_exam
         from m in _context.Methods.Where(m => m.id_method == x.id_method).DefaultIfEmpty()
         select new ExamMethodViewModel { id_exam_method = x.id_exam_method, id_exam = x.id_exam, id_method = x.id_method, id_app_code_method = x.id_app_code_method, is_active = x.is_active, exam = e.name, method = m.name }).ToListAsync();
}
