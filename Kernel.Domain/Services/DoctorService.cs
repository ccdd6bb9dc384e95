/*
 * Manages doctors through the base catalogue class. It adds a license check before Create and
 * Update, plus a paged and filtered list, a name search and a report of work orders per doctor.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Doctors;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>Doctors; a professional license belongs to one doctor.</summary>
    public class DoctorService : CatalogueService<Doctor>, IDoctorService
    {
        public DoctorService(DbContextKernel context) : base(context)
        {
        }

        /// <summary>
        /// A null license is never checked. id_doctor is the doctor being edited, so it does not
        /// clash with itself; Create passes 0.
        /// </summary>
        private async Task Check(CreateViewModel model, int id_doctor)
        {
            if (model.license != null && await _context.Doctor.AnyAsync(d => d.id_doctor != id_doctor && d.license == model.license))
                throw new KernelConflictException("Another doctor has this license");
        }

        public async Task<object> Create(CreateViewModel model)
        {
            await Check(model, 0);
            return (await Add(model)).Copy<DoctorViewModel>();
        }

        public async Task Update(UpdateViewModel model)
        {
            await Check(model, model.id_doctor);
            await Change(model.id_doctor, model);
        }

        /// <summary>
        /// search matches name or license, and null matches all. only_commercial_partner true keeps
        /// partners only, while false and null keep every doctor. Sorting by name is done before
        /// ToPageResult pages the rows.
        /// </summary>
        public Task<PageResult<DoctorViewModel>> List(IPaginationUtility pagination, string? search, bool? only_commercial_partner) =>
            _context.Doctor.Where(d => (search == null || d.name.Contains(search) || d.license.Contains(search)) && (only_commercial_partner != true || d.is_commercial_partner))
                .OrderBy(d => d.name).Select(d => new DoctorViewModel
                {
                    id_doctor = d.id_doctor, name = d.name, email = d.email, phone = d.phone, license = d.license, id_specialty = d.id_specialty, is_commercial_partner = d.is_commercial_partner
                }).ToPageResult(pagination);

        public Task Delete(int id_doctor) => Remove(id_doctor);

        /// <summary>
        /// A null query becomes an empty string and matches every doctor.
        /// </summary>
        public Task<List<SearchDoctorViewModel>> SearchDoctor(string query) =>
            _context.Doctor.Where(d => d.name.Contains(query ?? "")).OrderBy(d => d.name).Select(d => new SearchDoctorViewModel { id_doctor = d.id_doctor, name = d.name }).ToListAsync();

        public async Task<DoctorViewModel> FindDoctorId(int id_doctor) => (await Find(id_doctor)).Copy<DoctorViewModel>();

        /// <summary>Work orders of each doctor between the two dates (inclusive), the busiest first.</summary>
        public async Task<DoctorInformation> ReportDoctors(string date_ini, string date_end)
        {
            // Adding a day to the end date and comparing with < includes that whole day.
            var (since, until) = (DateTime.Parse(date_ini), DateTime.Parse(date_end).AddDays(1));
            var doctors = await _context.Doctor.Select(d => new DoctorReportRow
            {
                id_doctor = d.id_doctor, name = d.name,
                work_orders = (from x in _context.WorkOrderDoctors join w in _context.WorkOrder on x.id_work_order equals w.id_work_order
                               where x.id_doctor == d.id_doctor && w.created_at >= since && w.created_at < until select w.id_work_order).Distinct().Count()
            }).ToListAsync();
            return new DoctorInformation { work_orders = doctors.Sum(d => d.work_orders), doctors = doctors.OrderByDescending(d => d.work_orders).ToList() };
        }
    }
}
