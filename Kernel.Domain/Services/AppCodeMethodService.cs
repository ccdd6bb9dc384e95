/*
 * Lists the links between analyzer codes and methods, and the method catalogue sorted by name.
 * ListFromInfoAnalyte and ListFromExam only build a filter on AppCode and hand it to View. View
 * joins each matching code to its AppCodeMethod rows and their Method. A code linked to three
 * methods gives three rows, inactive links included, and a code with no link gives none.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.AppCodeMethods;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class AppCodeMethodService : IAppCodeMethodService
{
    private readonly DbContextKernel _context;

    public AppCodeMethodService(DbContextKernel context)
    {
        _context = context;
    }

    public Task<List<AppCodeMethodView>> ListFromInfoAnalyte(int id_info_analyte) => View(a => a.id_info_analyte == id_info_analyte);

    /// <summary>
    /// A code matches when any Analytes row of the exam shares its analyte, and the database runs
    /// that test inside the query.
    /// </summary>
    public Task<List<AppCodeMethodView>> ListFromExam(int id_exam) => View(a => _context.Analytes.Any(an => an.id_exam == id_exam && an.id_info_analyte == a.id_info_analyte));

    public Task<List<Method>> ListMethodsAvailables() => _context.Methods.OrderBy(x => x.name).ToListAsync();

    private Task<List<AppCodeMethodView>> View(Expression<Func<AppCode, bool>> codes) => (from a in _context.AppCodes.Where(codes)
        join am in _context.AppCodeMethods on a.id_app_code equals am.id_app_code
        join m in _context.Methods on am.id_method equals m.id_method
        select new AppCodeMethodView
        {
            id_app_code_method = am.id_app_code_method, id_app_code = a.id_app_code, code = a.code, id_machine_model = a.id_machine_model,
            id_info_analyte = a.id_info_analyte, id_method = m.id_method, method = m.name, is_active = am.is_active
        }).ToListAsync();
}
