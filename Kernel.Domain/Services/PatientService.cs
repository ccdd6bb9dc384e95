/*
 * Keeps patient records on top of CatalogueService. Create and Update first run Check against
 * duplicate CURPs, then copy the model onto the entity and set the membership flag from
 * membership_until. UpdateMembership recomputes that flag for every row in one SQL update. The
 * list, search and filter methods build queries on Patients, mostly through Views, and
 * FindPatientId can require the patient's unique_uuid as well as the id.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Patients;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Patients. A CURP belongs to one patient; each patient gets a unique_uuid, which a link to the patient may carry.
    /// A patient is a member while membership_until has not passed.
    /// </summary>
    public class PatientService : CatalogueService<Patient>, IPatientService
    {
        public PatientService(DbContextKernel context) : base(context)
        {
        }

        private async Task Check(CreateViewModel model, int id_patient)
        {
            // On update the patient's own row is left out of the test, and Create passes 0; a null
            // CURP skips the test, so any number of patients may have none.
            if (model.curp != null && await _context.Patients.AnyAsync(p => p.id_patient != id_patient && p.curp == model.curp))
                throw new KernelConflictException("Another patient has this CURP");
        }

        public async Task<object> Create(CreateViewModel model)
        {
            await Check(model, 0);
            var patient = model.Copy(new Patient { unique_uuid = Guid.NewGuid().ToString(), created_at = DateTime.Now });
            // A null membership_until makes the comparison false, so the flag is false; a date
            // equal to today still counts as a member.
            patient.membership = patient.membership_until >= DateTime.Today;
            _context.Add(patient);
            await _context.SaveChangesAsync();
            return patient.Copy<PatientViewModel>();
        }

        public async Task Update(UpdateViewModel model)
        {
            await Check(model, model.id_patient);
            var patient = model.Copy(await Find(model.id_patient));
            patient.membership = patient.membership_until >= DateTime.Today;
            await _context.SaveChangesAsync();
        }

        public Task Delete(int id_patient) => Remove(id_patient);

        public Task<List<PatientViewModel>> List() => All<PatientViewModel>();

        private static IQueryable<PatientViewModel> Views(IQueryable<Patient> patients) => patients.OrderBy(p => p.id_patient).Select(p => new PatientViewModel
        {
            id_patient = p.id_patient, name = p.name, paternal_surname = p.paternal_surname, maternal_surname = p.maternal_surname, birthday = p.birthday, id_gender = p.id_gender,
            curp = p.curp, phone = p.phone, email = p.email, membership_until = p.membership_until, membership = p.membership, unique_uuid = p.unique_uuid
        });

        /// <summary>
        /// Each filter left null is skipped; search matches part of the space-joined full name or
        /// of the CURP, while curp, phone and email must match exactly.
        /// </summary>
        public Task<PageResult<PatientViewModel>> ListPatient(IPaginationUtility pagination, string? search, string? curp, string? name, string? phone, string? email, bool? membership) =>
            Views(_context.Patients.Where(p => (search == null || (p.name + " " + p.paternal_surname + " " + p.maternal_surname).Contains(search) || p.curp.Contains(search))
                && (curp == null || p.curp == curp) && (name == null || p.name.Contains(name)) && (phone == null || p.phone == phone) && (email == null || p.email == email)
                && (membership == null || p.membership == membership))).ToPageResult(pagination);

        /// <summary>
        /// A null query becomes "", which Contains matches, so every patient comes back, unpaged.
        /// </summary>
        public Task<List<SearchPatientViewModel>> SearchList(string query) =>
            _context.Patients.Where(p => (p.name + " " + p.paternal_surname + " " + p.maternal_surname).Contains(query ?? "") || p.curp.Contains(query ?? ""))
                .Select(p => new SearchPatientViewModel { id_patient = p.id_patient, name = p.name + " " + p.paternal_surname + " " + p.maternal_surname, curp = p.curp, birthday = p.birthday }).ToListAsync();

        public async Task<FindPatientViewModel> FindPatientId(int id_patient, string? unique_uuid)
        {
            var patient = await Find(id_patient);
            // A wrong unique_uuid raises the same not found as a missing patient; a null
            // unique_uuid skips this test.
            if (unique_uuid != null && unique_uuid != patient.unique_uuid) throw new KernelNotFoundException("Patient not found");
            return patient.Copy<FindPatientViewModel>();
        }

        /// <summary>Contact data, and the file (kept under Storage/Patients/{id_patient}) when one is sent.</summary>
        public async Task UpdateShort(UpdateShortViewModel model)
        {
            var patient = await Find(model.id_patient);
            (patient.phone, patient.email) = (model.phone, model.email);
            if (model.file != null)
            {
                // The path keeps the uploaded file's name, with Path.GetFileName dropping any
                // folder part, and File.Create replaces an existing file of that name.
                patient.file = KernelStorage.PathFor("Patients", patient.id_patient.ToString(), Path.GetFileName(model.file.FileName));
                using var stream = File.Create(patient.file);
                await model.file.CopyToAsync(stream);
            }
            await _context.SaveChangesAsync();
        }

        public async Task<List<PatientViewModel>> FilterPatients(FilterPatientViewModel model)
        {
            // Ages become birthday bounds: with min_age 18 and max_age 30, latest is today minus
            // 18 years and earliest today minus 31 years, so birthday <= latest and > earliest
            // keeps ages 18 through 30; missing ages default to 0 and 150.
            var (latest, earliest) = (DateTime.Today.AddYears(-(model.min_age ?? 0)), DateTime.Today.AddYears(-(model.max_age ?? 150) - 1));
            return await Views(_context.Patients.Where(p => (model.name == null || (p.name + " " + p.paternal_surname + " " + p.maternal_surname).Contains(model.name))
                && (model.id_gender == null || p.id_gender == model.id_gender) && (model.membership == null || p.membership == model.membership)
                && p.birthday <= latest && p.birthday > earliest)).ToListAsync();
        }

        public async Task UpdateMembership()
        {
            var today = DateTime.Today;
            // Runs as a single UPDATE in the database without loading rows or using the change
            // tracker; today is read once, so all rows are judged against the same date.
            await _context.Patients.ExecuteUpdateAsync(s => s.SetProperty(p => p.membership, p => p.membership_until != null && p.membership_until >= today));
        }

        public async Task<object> UpdateTaxInformation(UpdateTaxDataModel model)
        {
            // Copy writes the model onto the tracked patient, and SaveChangesAsync stores the
            // change; the model is returned, not the entity.
            model.Copy(await Find(model.id_patient));
            await _context.SaveChangesAsync();
            return model;
        }
    }
}
