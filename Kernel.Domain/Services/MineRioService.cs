/*
 * Answers a company's outside system, which names the company by its code rather than its id.
 * Orders resolves the code to a company, throwing not found when none matches, and returns a query
 * of its work orders that has not run. List uses that query to pick the patients with at least one
 * such order, sorted by name. ListFilter narrows it to one patient's orders, highest id first,
 * each with its NIM, password and exam names.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Apis.MineRioApi;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// For a company's outside system: the patients with work orders of the company of that code, and their orders
    /// with the NIM and password that fetch the results PDF.
    /// </summary>
    public class MineRioService : IMineRioService
    {
        private readonly DbContextKernel _context;

        public MineRioService(DbContextKernel context)
        {
            _context = context;
        }

        private async Task<IQueryable<WorkOrder>> Orders(string code)
        {
            var company = await _context.Company.FirstOrDefaultAsync(x => x.code == code) ?? throw new KernelNotFoundException("Company not found");
            return _context.WorkOrder.Where(x => x.id_company == company.id_company);
        }

        public async Task<List<ListPatientTemp>> List(string code)
        {
            var orders = await Orders(code);
            // orders becomes an Any subquery here, so each patient appears once however many
            // orders they have with the company.
            return await _context.Patients.Where(p => orders.Any(x => x.id_patient == p.id_patient)).OrderBy(x => x.name)
                .Select(x => new ListPatientTemp { id_patient = x.id_patient, name = x.name, birthday = x.birthday, email = x.email }).ToListAsync();
        }

        public async Task<List<ListFilterWorkOrderPatient>> ListFilter(int id_patient, string code) =>
            await (await Orders(code)).Where(x => x.id_patient == id_patient).OrderByDescending(x => x.id_work_order).Select(x => new ListFilterWorkOrderPatient
            {
                id_work_order = x.id_work_order, nim = x.nim, password = x.password, created_at = x.created_at,
                exams = _context.WorkOrderExam.Where(e => e.id_work_order == x.id_work_order).Select(e => e.exam.name).ToList()
            }).ToListAsync();
    }
}
