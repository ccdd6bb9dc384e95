/*
 * Stores campaign discounts with their child rows and works out which discounts apply to a
 * patient. Save does the writing for both create and update: it checks dates and code, saves the
 * discount to get its id, then replaces every child list in a second save. Current holds the
 * authorization and date rule that both searches build on. GetExamsProfilesInCommonDiscount reuses
 * the patient search to decide whether anything applies before it builds the covered exams and
 * profiles.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CommonDiscounts;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Campaign discounts. One applies, once an admin authorizes it and between its dates, at its branches and commercial
    /// lines (all when none are named) to patients meeting one of its conditions (gender, age; all when none). It covers
    /// its tests (at their own percentage when set) and the exams of its sections, less the excluded exams.
    /// Changing a discount withdraws its authorization.
    /// </summary>
    public class CommonDiscountService : CatalogueService<CommonDiscount>, ICommonDiscountService
    {
        public CommonDiscountService(DbContextKernel context) : base(context)
        {
        }

        public Task<List<ListCommonDiscountsViewModel>> List() => All<ListCommonDiscountsViewModel>();

        public async Task<object> Create(CommonDiscountViewModel model) => await Save(new CommonDiscount(), model);

        public async Task<object> Update(CommonDiscountViewModel model) => await Save(await Find(model.id_common_discount), model);

        private async Task<CommonDiscountViewModel> Save(CommonDiscount discount, CommonDiscountViewModel model)
        {
            if (model.date_from > model.date_to) throw new KernelConflictException("The discount ends before it starts");
            // A new discount has id 0 here, so this check skips only the discount being saved. A
            // null code is not checked.
            if (model.code != null && await _context.CommonDiscount.AnyAsync(d => d.id_common_discount != discount.id_common_discount && d.code == model.code))
                throw new KernelConflictException("Another discount has this code");
            // The key and the creator are read before Copy and restored after it, with
            // authorization cleared. A new discount takes id_user_created from the model, while an
            // edited one keeps its first creator.
            var (id_discount, id_user) = (discount.id_common_discount, discount.id_common_discount == 0 ? model.id_user_created : discount.id_user_created);
            model.Copy(discount);
            (discount.id_common_discount, discount.is_authorized, discount.id_user_authorized, discount.id_user_created) = (id_discount, false, null, id_user);
            if (discount.id_common_discount == 0) _context.Add(discount);
            // This first save gives a new discount its id, which the child rows below need.
            await _context.SaveChangesAsync();
            var id = model.id_common_discount = discount.id_common_discount;
            // Child rows are replaced, not merged: all six lists are deleted and rebuilt from the
            // model, so a list the model leaves empty ends up empty. Id lists are deduplicated,
            // while conditions and tests are added as given.
            _context.RemoveRange(_context.CommonDiscountBranch.Where(x => x.id_common_discount == id));
            _context.RemoveRange(_context.CommonDiscountCommercialLine.Where(x => x.id_common_discount == id));
            _context.RemoveRange(_context.CommonDiscountSection.Where(x => x.id_common_discount == id));
            _context.RemoveRange(_context.CommonDiscountExamExclude.Where(x => x.id_common_discount == id));
            _context.RemoveRange(_context.CommonDiscountCondition.Where(x => x.id_common_discount == id));
            _context.RemoveRange(_context.CommonDiscountTest.Where(x => x.id_common_discount == id));
            _context.AddRange(model.branches.Distinct().Select(x => new CommonDiscountBranch { id_common_discount = id, id_branch = x }));
            _context.AddRange(model.commercial_lines.Distinct().Select(x => new CommonDiscountCommercialLine { id_common_discount = id, id_commercial_line = x }));
            _context.AddRange(model.sections.Distinct().Select(x => new CommonDiscountSection { id_common_discount = id, id_section = x }));
            _context.AddRange(model.exams_exclude.Distinct().Select(x => new CommonDiscountExamExclude { id_common_discount = id, id_exam = x }));
            _context.AddRange(model.conditions.Select(x => x.Copy(new CommonDiscountCondition { id_common_discount = id })));
            _context.AddRange(model.tests.Select(x => x.Copy(new CommonDiscountTest { id_common_discount = id })));
            await _context.SaveChangesAsync();
            model.is_authorized = false;
            return model;
        }

        public Task Delete(int id_common_discount) => Remove(id_common_discount);

        /// <summary>
        /// Passing is_unauthorized as true withdraws the authorization and false grants it; id_user
        /// is recorded either way.
        /// </summary>
        public async Task AuthorizedCommonDiscount(int id_common_discount, int id_user, bool is_unauthorized)
        {
            var discount = await Find(id_common_discount);
            (discount.is_authorized, discount.id_user_authorized) = (!is_unauthorized, id_user);
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Ids with no matching discount are left out of the result.
        /// </summary>
        public async Task<object> GetNameList(List<int> array_id_common_discount) =>
            await _context.CommonDiscount.Where(d => array_id_common_discount.Contains(d.id_common_discount)).Select(d => new { d.id_common_discount, d.name }).ToListAsync();

        /// <summary>
        /// The start is compared with the current time and the end with today's midnight. A date_to
        /// stored at midnight therefore keeps the discount current for the whole of that day, but
        /// not the next.
        /// </summary>
        private IQueryable<CommonDiscount> Current()
        {
            var (now, today) = (DateTime.Now, DateTime.Today);
            return _context.CommonDiscount.Where(d => d.is_authorized && d.date_from <= now && today <= d.date_to);
        }

        /// <summary>
        /// A null query becomes an empty string, which every name contains, so it returns all
        /// current discounts.
        /// </summary>
        public async Task<List<SearchCommonDiscountViewModel>> SearchCommonDiscount(string query) =>
            (await Current().Where(d => d.name.Contains(query ?? "") || d.code.Contains(query ?? "")).ToListAsync()).Select(d => d.Copy<SearchCommonDiscountViewModel>()).ToList();

        public async Task<List<ListFilterCompaingModel>> SearchCommonDiscountByPatient(int id_patient, int id_commercial_line, int id_branch)
        {
            var patient = await _context.Patients.FindAsync(id_patient) ?? throw new KernelNotFoundException("Patient not found");
            // This is the years between birth and today, less one when the birthday falls later in
            // the year than today. A difference of 24 gives 23 until the birthday comes.
            var age = DateTime.Today.Year - patient.birthday.Year - (patient.birthday.Date > DateTime.Today.AddYears(patient.birthday.Year - DateTime.Today.Year) ? 1 : 0);
            // Each of the three rules passes when the discount has no rows of that kind. With
            // conditions, one matching condition is enough, and a null gender or age bound matches
            // any patient. For example, a condition with no gender, min_age 18 and max_age 65
            // takes every patient aged 18 to 65.
            var discounts = await Current().Where(d =>
                (!_context.CommonDiscountBranch.Any(x => x.id_common_discount == d.id_common_discount) || _context.CommonDiscountBranch.Any(x => x.id_common_discount == d.id_common_discount && x.id_branch == id_branch))
                && (!_context.CommonDiscountCommercialLine.Any(x => x.id_common_discount == d.id_common_discount) || _context.CommonDiscountCommercialLine.Any(x => x.id_common_discount == d.id_common_discount && x.id_commercial_line == id_commercial_line))
                && (!_context.CommonDiscountCondition.Any(x => x.id_common_discount == d.id_common_discount) || _context.CommonDiscountCondition.Any(x => x.id_common_discount == d.id_common_discount
                    && (x.id_gender == null || x.id_gender == patient.id_gender) && (x.min_age == null || x.min_age <= age) && (x.max_age == null || age <= x.max_age)))).ToListAsync();
            return discounts.Select(d => d.Copy<ListFilterCompaingModel>()).ToList();
        }

        /// <summary>What the discount covers for the patient (nothing where it does not apply), at the membership percentage for members.</summary>
        public async Task<ListFilterExamsProfilesCommonDiscount> GetExamsProfilesInCommonDiscount(int id_common_discount, int id_patient, int id_commercial_line, int id_branch, bool is_membership)
        {
            var discount = await Find(id_common_discount);
            var applies = (await SearchCommonDiscountByPatient(id_patient, id_commercial_line, id_branch)).Any(d => d.id_common_discount == id_common_discount);
            // The membership percentage is used only for members, and only when it is above zero.
            var percentage = is_membership && discount.membership_percentage > 0 ? discount.membership_percentage : discount.percentage;
            var excluded = _context.CommonDiscountExamExclude.Where(x => x.id_common_discount == id_common_discount).Select(x => x.id_exam);
            // When applies is false these filters match no row, so tests, names and every list
            // built from them come out empty.
            var tests = await _context.CommonDiscountTest.Where(x => applies && x.id_common_discount == id_common_discount).ToListAsync();
            var ids = tests.Where(t => t.id_exam != null).Select(t => t.id_exam.Value).ToList();
            // Exams come from explicit tests or from the discount's sections. Any excluded exam is
            // dropped, even when a test names it.
            var names = await _context.Exams.Where(e => applies && (ids.Contains(e.id_exam)
                || _context.CommonDiscountSection.Any(s => s.id_common_discount == id_common_discount && s.id_section == e.id_section)) && !excluded.Contains(e.id_exam)).ToDictionaryAsync(e => e.id_exam, e => e.name);
            // Explicit tests keep their own percentage when it is above zero; section exams
            // without a test get the base percentage. With percentage 10, membership 15, tests on
            // exam A at 0 and exam D at 25, and sections holding B and the excluded C, a member
            // gets A 15, D 25 and B 15.
            var exams = tests.Where(t => t.id_exam != null && names.ContainsKey(t.id_exam.Value)).Select(t => new CommonDiscountTestModel { id_exam = t.id_exam, percentage = t.percentage > 0 ? t.percentage : percentage }).ToList();
            exams.AddRange(names.Keys.Where(id => !exams.Any(t => t.id_exam == id)).Select(id => new CommonDiscountTestModel { id_exam = id, percentage = percentage }));
            // Every entry's id is a key of names, so this lookup always finds a name.
            exams.ForEach(t => t.name = names[t.id_exam.Value]);
            // Profiles are not filtered by the exclusions, and a test whose profile row is missing
            // gets a null name.
            var profileNames = await _context.Profiles.Where(p => tests.Select(t => t.id_profile).Contains((int?)p.id_profile)).ToDictionaryAsync(p => p.id_profile, p => p.name);
            return new ListFilterExamsProfilesCommonDiscount
            {
                exams = exams, profiles = tests.Where(t => t.id_profile != null).Select(t => new CommonDiscountTestModel { id_profile = t.id_profile, name = profileNames.GetValueOrDefault(t.id_profile.Value), percentage = t.percentage > 0 ? t.percentage : percentage }).ToList()
            };
        }
    }
}
