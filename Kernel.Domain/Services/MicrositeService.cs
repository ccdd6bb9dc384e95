/*
 * Serves the figures and lists a company's microsite shows, reading through the injected
 * DbContextKernel and changing nothing. DetailMicrosite loads the company, throwing not found when
 * it is missing, and counts its work orders, distinct patients and agreements, each as its own
 * database query. GetListPatients filters the same company's work orders by creation date and NIM,
 * joins each to its patient and returns one page, newest first.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.MicrositeCompanies;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>What a company's microsite shows: its work orders and their patients.</summary>
    public class MicrositeService : IMicrositeService
    {
        private readonly DbContextKernel _context;

        public MicrositeService(DbContextKernel context)
        {
            _context = context;
        }

        public async Task<MicrositeViewModel> DetailMicrosite(int id_company)
        {
            var company = await _context.Company.FindAsync(id_company) ?? throw new KernelNotFoundException("Company not found");
            // orders is a query that has not run yet; each count below sends its own SQL built
            // from it.
            var orders = _context.WorkOrder.Where(w => w.id_company == id_company);
            // patients counts distinct id_patient, so one patient with three orders adds three to
            // work_orders but one to patients.
            return new MicrositeViewModel
            {
                id_company = id_company, name = company.name, logo = company.logo, work_orders = await orders.CountAsync(),
                patients = await orders.Select(w => w.id_patient).Distinct().CountAsync(), agreements = await _context.Agreements.CountAsync(a => a.id_company == id_company)
            };
        }

        /// <summary>The company's work orders, newest first, from date_from to date_to (whole days) and by NIM.</summary>
        public Task<PageResult<MicrositeDetailPatient>> GetListPatients(IPaginationUtility pagination, int id_company, string? date_from, string? date_to, string? nim)
        {
            // date_to is moved one day on and compared with <, so every time on the last day up to
            // midnight is included; a missing bound becomes MinValue or MaxValue, and
            // DateTime.Parse throws on text it cannot read.
            var (from, to) = (date_from == null ? DateTime.MinValue : DateTime.Parse(date_from), date_to == null ? DateTime.MaxValue : DateTime.Parse(date_to).AddDays(1));
            var orders = _context.WorkOrder.Where(w => w.id_company == id_company && w.created_at >= from && w.created_at < to);
            // The NIM match is partial: an order counts when its nim contains the given text
            // anywhere.
            if (nim != null) orders = orders.Where(w => w.nim.Contains(nim));
            return (from w in orders
                    join p in _context.Patients on w.id_patient equals p.id_patient
                    orderby w.created_at descending
                    select new MicrositeDetailPatient
                    {
                        id_work_order = w.id_work_order, nim = w.nim, created_at = w.created_at, id_patient = p.id_patient,
                        patient = p.name + " " + p.paternal_surname + " " + p.maternal_surname
                    }).ToPageResult(pagination);
        }
    }
}
