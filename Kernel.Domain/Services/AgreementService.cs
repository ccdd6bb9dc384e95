/*
 * Manages agreements, their tests, ranges, periods and transactions through EF Core, and builds
 * reports on them. CreateOrUpdate and Update both go through Save, which validates, copies the
 * model onto the entity and merges its tests and ranges; CreateOrUpdate then opens a period
 * starting now. Prices come from Price and PriceOf. They pick a test of an active agreement and
 * discount it by the range matching the count of orders in the newest period. Reports and charts
 * rest on the Balances extension at the end, which numbers periods per agreement and nets charges
 * against payments.
 */
using System.Linq.Expressions;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Agreement;
using Kernel.Domain.DTO.Configuration.AgreementTest;
using Kernel.Domain.Entities;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Agreements of a company (or a doctor) at a branch and commercial line, where unset means any. Each covers exams and
    /// profiles at an agreed price, less the percentage of the range the period's count of orders falls in (the daemon
    /// settles it when the period closes). A new agreement opens its first period and waits for an admin to activate it.
    /// </summary>
    public class AgreementService : CatalogueService<Agreement>, IAgreementService
    {
        /// <summary>
        /// Shared by Save and UpdateStatus, so both refuse an active agreement that has no
        /// financing method.
        /// </summary>
        private const string NoFinancing = "An active agreement needs a financing method, which settles its periods";

        public AgreementService(DbContextKernel context) : base(context)
        {
        }

        public async Task CreateOrUpdate(CreateViewModel model)
        {
            // Always builds a new agreement. Save adds it because its id is 0, then saves, which
            // gives it the id the first period needs below.
            var agreement = new Agreement { created_at = DateTime.Now };
            await Save(agreement, model);
            // The first period starts now with no end; to == null is what marks a period open in
            // the queries below.
            _context.AgreementPeriod.Add(new AgreementPeriod { id_agreement = agreement.id_agreement, from = DateTime.Now });
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Edits go through the same Save against the stored entity and open no period.
        /// </summary>
        public async Task Update(UpdateViewModel model) => await Save(await Find(model.id_agreement), model);

        /// <summary>Tests are matched by id or by exam and profile, ranges by id; the others are added.</summary>
        private async Task Save(Agreement agreement, CreateViewModel model)
        {
            // Only an existence check; the loaded company is discarded.
            _ = await _context.Company.FindAsync(model.id_company) ?? throw new KernelNotFoundException("Company not found");
            // Each range needs min at most max: 5 to 5 passes, while 10 to 5 is refused before
            // anything is copied.
            if (model.tests.SelectMany(t => t.ranges).Any(r => r.min > r.max)) throw new KernelConflictException("A range starts above its end");
            if (agreement.status && model.id_financing_methods == null) throw new KernelConflictException(NoFinancing);
            model.Copy(agreement);
            // Existing tests load with their ranges so edits merge into tracked rows; a new
            // agreement has id 0 and finds none.
            var tests = await _context.AgreementTests.Include(t => t.AgreementTestRanges).Where(t => t.id_agreement == agreement.id_agreement).ToListAsync();
            agreement.AgreementTests ??= new();
            // Tests and ranges missing from the model are kept; DeleteTest and DeleteTestRange are
            // what remove them.
            foreach (var t in model.tests)
            {
                // A nonzero id matches by id; otherwise the exam and profile pair decides. A model
                // test with id 0, exam 5 and no profile updates the stored exam 5 test instead of
                // adding one.
                var test = tests.FirstOrDefault(x => t.id_agreement_test != 0 ? x.id_agreement_test == t.id_agreement_test : x.id_exam == t.id_exam && x.id_profile == t.id_profile);
                // New tests go into the agreement's collection, so EF Core inserts them with the
                // agreement's key.
                if (test == null) agreement.AgreementTests.Add(test = new AgreementTest { id_exam = t.id_exam, id_profile = t.id_profile, AgreementTestRanges = new() });
                test.price = t.price;
                foreach (var r in t.ranges)
                {
                    // A range with id 0 never matches and is always added; a nonzero id updates
                    // that range within this test only.
                    var range = test.AgreementTestRanges.FirstOrDefault(x => r.id_agreement_test_ranges != 0 && x.id_agreement_test_ranges == r.id_agreement_test_ranges);
                    if (range == null) test.AgreementTestRanges.Add(range = new AgreementTestRange());
                    (range.min, range.max, range.percentage) = (r.min, r.max, r.percentage);
                }
            }
            // A loaded agreement is already tracked; only a new one needs adding.
            if (agreement.id_agreement == 0) _context.Add(agreement);
            await _context.SaveChangesAsync();
        }

        public Task Delete(int id_agreement) => Remove(id_agreement);

        /// <summary>
        /// Left join: an agreement whose company row is missing still appears, with a null company
        /// name.
        /// </summary>
        private IQueryable<AgreementViewModel> Views(Expression<Func<Agreement, bool>> filter) =>
            from a in _context.Agreements.Where(filter)
            join c in _context.Company on a.id_company equals c.id_company into cs
            from c in cs.DefaultIfEmpty()
            orderby a.id_agreement
            select new AgreementViewModel
            {
                id_agreement = a.id_agreement, code = a.code, id_company = a.id_company, company = c.name, status = a.status, financing_method = a.FinancingMethods.name,
                payment_periodicity = a.payment_periodicity, credit_limit = a.credit_limit, category = a.category
            };

        /// <summary>
        /// Every agreement, ordered by id.
        /// </summary>
        public Task<List<AgreementViewModel>> List() => Views(a => true).ToListAsync();

        public async Task<GetAgreementIdViewModel> GetInformationAgreementById(int id_agreement)
        {
            // Tests are listed without the branch and line check and without a search.
            var view = (await Find(id_agreement)).Copy<GetAgreementIdViewModel>();
            view.tests = await Tests(id_agreement, true, null).ToListAsync();
            return view;
        }

        /// <summary>
        /// When applies is false the where clause is false and the query is empty. A test's name is
        /// its exam's name, else its profile's, and search matches within that name.
        /// </summary>
        private IQueryable<ListAgreementTest> Tests(int id_agreement, bool applies, string search) =>
            from t in _context.AgreementTests
            join e in _context.Exams on t.id_exam equals (int?)e.id_exam into es
            from e in es.DefaultIfEmpty()
            join p in _context.Profiles on t.id_profile equals (int?)p.id_profile into ps
            from p in ps.DefaultIfEmpty()
            where applies && t.id_agreement == id_agreement && (search == null || (e.name ?? p.name).Contains(search))
            orderby t.id_agreement_test
            select new ListAgreementTest
            {
                id_agreement_test = t.id_agreement_test, id_exam = t.id_exam, id_profile = t.id_profile, name = e.name ?? p.name, price = t.price,
                ranges = t.AgreementTestRanges.Select(r => new AgreementTestRangeModel { id_agreement_test_ranges = r.id_agreement_test_ranges, min = r.min, max = r.max, percentage = r.percentage }).ToList()
            };

        /// <summary>The agreement's tests, none where it does not apply at the branch and line.</summary>
        public async Task<PageResult<ListAgreementTest>> GetAgreementById(IPaginationUtility pagination, int id_agreement, int id_branch, int id_commercial_line, string? search)
        {
            var a = await Find(id_agreement);
            // An agreement with no branch or line matches any. A null branch gives (null ?? 3) ==
            // 3, which is true, while branch 2 asked for at branch 3 gives an empty page.
            return await Tests(id_agreement, (a.id_branch ?? id_branch) == id_branch && (a.id_commercial_line ?? id_commercial_line) == id_commercial_line, search).ToPageResult(pagination);
        }

        /// <summary>The agreement with its open period and the credit left: the limit less what is owed (open period and unpaid closed ones).</summary>
        public async Task<InformationAgreementViewModel> GetInformationAgreement(int id_agreement)
        {
            // Throws KernelNotFoundException when the agreement does not exist.
            var view = (await Views(a => a.id_agreement == id_agreement).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("Agreement not found")).Copy<InformationAgreementViewModel>();
            var periods = await _context.Balances(a => a.id_agreement == id_agreement);
            // Balances orders periods by id, so the last one is the newest; this is null when the
            // agreement has no periods.
            view.period = periods.LastOrDefault();
            // With a limit of 5000, an open period owing 800 and an unpaid required period owing
            // 1200, 3000 is available. Paid periods and closed ones that need no payment count
            // nothing.
            view.credit_available = view.credit_limit - periods.Where(p => p.to == null || p.payment_required == true && p.payment_at == null).Sum(p => p.balance);
            return view;
        }

        public Task<ExamAgreementPriceViewModel> GetInformationExam(int id_exam, int id_branch, int id_commercial_line, int? id_company, int? id_doctor) =>
            Price(t => t.id_exam == id_exam, id_branch, id_commercial_line, id_company, id_doctor);

        public Task<ExamAgreementPriceViewModel> GetInformationProfile(int id_profile, int id_branch, int id_commercial_line, int? id_company, int? id_doctor) =>
            Price(t => t.id_profile == id_profile, id_branch, id_commercial_line, id_company, id_doctor);

        /// <summary>
        /// Takes the first test, in no set order, of any active agreement of the company or of the
        /// doctor. A null branch or line, whether asked for or on the agreement, matches any. When
        /// none is found it throws KernelNotFoundException, which
        /// GetInformationAgreementFromCompany relies on.
        /// </summary>
        private async Task<ExamAgreementPriceViewModel> Price(Expression<Func<AgreementTest, bool>> which, int? id_branch, int? id_commercial_line, int? id_company, int? id_doctor)
        {
            var test = await (from t in _context.AgreementTests.Where(which)
                              join a in _context.Agreements on t.id_agreement equals a.id_agreement
                              where a.status && (id_company != null && a.id_company == id_company || id_doctor != null && a.id_doctor == id_doctor)
                                  && (id_branch == null || a.id_branch == null || a.id_branch == id_branch) && (id_commercial_line == null || a.id_commercial_line == null || a.id_commercial_line == id_commercial_line)
                              select t).FirstOrDefaultAsync() ?? throw new KernelNotFoundException("No active agreement covers the test");
            return await PriceOf(test);
        }

        /// <summary>A test's agreed price less the percentage of the range that holds its count of orders in the agreement's current period, this one included.</summary>
        public async Task<ExamAgreementPriceViewModel> PriceOf(AgreementTest test)
        {
            // The newest period by id, open or not; with no period the id is 0, no transaction
            // matches and the count starts at 1.
            var period = await _context.AgreementPeriod.Where(p => p.id_agreement == test.id_agreement).OrderByDescending(p => p.id_agreement_period).FirstOrDefaultAsync();
            var id_period = period?.id_agreement_period ?? 0;
            // Counts the period's non-discount transactions on the same exam, or on the same
            // profile when the test has no exam, plus 1 for the order being priced.
            var orders = 1 + await _context.AgreementTransaction.Where(x => x.id_agreement_period == id_period && x.id_work_order_discount == null)
                .CountAsync(test.id_exam != null ? x => x.WorkOrderExam.id_exam == test.id_exam : x => x.WorkOrderProfile.id_profile == test.id_profile);
            // The first range holding that count gives the percentage, 0 when none does. With 9
            // earlier orders the count is 10, so a 10 to 20 range at 15% turns a price of 200 into
            // 170.
            var percentage = (await _context.AgreementTestRange.Where(r => r.id_agreement_test == test.id_agreement_test).ToListAsync()).FirstOrDefault(r => r.min <= orders && orders <= r.max)?.percentage ?? 0;
            return new ExamAgreementPriceViewModel
            {
                id_agreement = test.id_agreement, id_agreement_period = id_period, id_agreement_test = test.id_agreement_test, id_exam = test.id_exam, id_profile = test.id_profile,
                price = test.price, percentage = percentage, price_agreement = Math.Round(test.price * (100 - percentage) / 100, 2)
            };
        }

        public async Task UpdateCategoryLimitCreditAgreement(UpdateCategoryCreditAgreementViewModel model)
        {
            // Only category and credit limit are written.
            var agreement = await Find(model.id_agreement);
            (agreement.category, agreement.credit_limit) = (model.category, model.credit_limit);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateStatus(UpdateStatusViewModel model)
        {
            var agreement = await Find(model.id_agreement);
            // Activating needs a financing method; deactivating is always allowed.
            if (model.status && agreement.id_financing_methods == null) throw new KernelConflictException(NoFinancing);
            (agreement.status, agreement.id_user_authorize) = (model.status, model.id_user_authorize);
            await _context.SaveChangesAsync();
        }

        public async Task DeleteTest(int id_agreement_test)
        {
            var test = await _context.AgreementTests.Include(t => t.AgreementTestRanges).FirstOrDefaultAsync(t => t.id_agreement_test == id_agreement_test) ?? throw new KernelNotFoundException("Test not found");
            // Ranges are removed explicitly along with their test, in one save.
            _context.RemoveRange(test.AgreementTestRanges);
            _context.Remove(test);
            await _context.SaveChangesAsync();
        }

        public async Task DeleteTestRange(int id_agreement_test_range)
        {
            _context.Remove(await _context.AgreementTestRange.FindAsync(id_agreement_test_range) ?? throw new KernelNotFoundException("Range not found"));
            await _context.SaveChangesAsync();
        }

        /// <summary>type "exam" or "profile": whether an active agreement of the company covers it, and at what price.</summary>
        public async Task<ValidateAgreement> GetInformationAgreementFromCompany(int id_company, int examProfile, string type)
        {
            // type is compared lower-cased, so "Exam" works too; any other value is read as a
            // profile.
            Expression<Func<AgreementTest, bool>> which = type.ToLower() == "exam" ? t => t.id_exam == examProfile : t => t.id_profile == examProfile;
            try
            {
                // No branch or line is passed, so every active agreement of the company is a
                // candidate.
                var validate = (await Price(which, null, null, id_company, null)).Copy<ValidateAgreement>();
                validate.is_valid = true;
                return validate;
            }
            catch (KernelNotFoundException)
            {
                // When no agreement covers the test, a fresh ValidateAgreement comes back with
                // is_valid left at its default.
                return new ValidateAgreement();
            }
        }

        /// <summary>
        /// Counts each company's agreements inside the query and leaves out companies with none.
        /// </summary>
        public Task<List<CompaniesAgreements>> ListClientsAgreements() =>
            (from c in _context.Company
             let n = _context.Agreements.Count(a => a.id_company == c.id_company)
             where n > 0
             select new CompaniesAgreements { id_company = c.id_company, name = c.name, agreements = n }).ToListAsync();

        /// <summary>
        /// Shared by the company reports; throws KernelNotFoundException when the company does not
        /// exist.
        /// </summary>
        private async Task<CompanyAgreementViewModel> CompanyAgreements(int id_company, List<AgreementBalance> agreements) => new()
        {
            id_company = id_company, name = (await _context.Company.FindAsync(id_company) ?? throw new KernelNotFoundException("Company not found")).name, agreements = agreements
        };

        /// <summary>The company with the open (last) period of each of its agreements.</summary>
        public async Task<CompanyAgreementViewModel> ListAgreementsFromCompany(int id_company) =>
            await CompanyAgreements(id_company, (await _context.Balances(a => a.id_company == id_company)).GroupBy(b => b.id_agreement).Select(g => g.Last()).ToList());

        /// <summary>One period of the agreement (numbered from 1), with its transactions (only the discounts if asked).</summary>
        public async Task<CompanyAgreementViewModel> UpdateFromPeriod(int id_agreement, int number_period, bool discounts_only, bool with_transactions)
        {
            // number_period is 1-based, as Balances numbers it.
            var period = (await _context.Balances(a => a.id_agreement == id_agreement)).FirstOrDefault(b => b.number_period == number_period) ?? throw new KernelNotFoundException("Period not found");
            var view = await CompanyAgreements(period.id_company, new() { period });
            if (with_transactions)
                view.transactions = await Transactions(t => t.id_agreement_period == period.id_agreement_period && (!discounts_only || t.id_work_order_discount != null));
            return view;
        }

        private Task<List<AgreementDetailReportTransaction>> Transactions(Expression<Func<AgreementTransaction, bool>> where) =>
            _context.AgreementTransaction.Where(where).OrderBy(t => t.id_agreement_transaction).Select(t => new AgreementDetailReportTransaction
            {
                id_agreement_transaction = t.id_agreement_transaction, id_agreement = t.id_agreement, id_agreement_period = t.id_agreement_period, id_work_order = t.id_work_order,
                concept = t.concept, amount = t.amount, created_at = t.created_at
            }).ToListAsync();

        /// <summary>Closed periods that must be paid and are not.</summary>
        public async Task<List<AgreementPendingPay>> ListAgreementsPendingPay()
        {
            // Names are looked up in memory; a company missing from the table leaves company null.
            var companies = await _context.Company.ToDictionaryAsync(c => c.id_company, c => c.name);
            // Loads the balances of every agreement, then keeps periods that require payment and
            // have no payment date.
            return (await _context.Balances(a => true)).Where(b => b.payment_required == true && b.payment_at == null)
                .Select(b => b.Copy(new AgreementPendingPay { company = companies.GetValueOrDefault(b.id_company) })).ToList();
        }

        /// <summary>What is owed by days since the period closed.</summary>
        public async Task<ChartExpiredWalletViewModel> GetExpiredWallet()
        {
            var pending = await ListAgreementsPendingPay();
            var labels = new List<string> { "0-30", "31-60", "61-90", "90+" };
            return new ChartExpiredWalletViewModel
            {
                labels = labels, values = labels.Select((_, i) => pending.Where(b => Math.Clamp(((DateTime.Now - b.to.Value).Days - 1) / 30, 0, 3) == i).Sum(b => b.balance)).ToList()
            };
        }

        /// <summary>Work order charges of the last twelve months, by month.</summary>
        public async Task<ChartMonthlySell> GetMonthlySales()
        {
            // The first of the month eleven months back, so twelve months are covered counting the
            // current one.
            var since = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).AddMonths(-11);
            // Charges tied to a work order, with discounts excluded, are loaded once and summed in
            // memory per month.
            var sales = await _context.AgreementTransaction.Where(t => t.id_work_order != null && t.id_work_order_discount == null && t.created_at >= since).ToListAsync();
            // One entry per month, from since up to the current month.
            var months = Enumerable.Range(0, 12).Select(since.AddMonths).ToList();
            return new ChartMonthlySell
            {
                labels = months.Select(m => m.ToString("yyyy-MM")).ToList(),
                values = months.Select(m => sales.Where(t => t.created_at.Value.Year == m.Year && t.created_at.Value.Month == m.Month).Sum(t => t.amount)).ToList()
            };
        }

        /// <summary>What each company owes in unpaid closed periods.</summary>
        public async Task<PieChartViewModel> GetPieExpiredClient()
        {
            // Grouped by company name, so companies sharing a name, or with no name found, share a
            // slice.
            var owed = (await ListAgreementsPendingPay()).GroupBy(b => b.company).ToList();
            return new PieChartViewModel { labels = owed.Select(g => g.Key).ToList(), values = owed.Select(g => g.Sum(b => b.balance)).ToList() };
        }

        public async Task<GetAllAgreementsCompany> GetAllAgreementsByCompany(int id_company)
        {
            // Called with no list only to check that the company exists and to get its name.
            var company = await CompanyAgreements(id_company, null);
            return new GetAllAgreementsCompany { id_company = id_company, name = company.name, agreements = await Views(a => a.id_company == id_company).ToListAsync() };
        }

        /// <summary>Every period of the company's agreements: OPEN, PAID, PENDING (to be paid) or CLOSED (its balance carried on).</summary>
        public async Task<List<ReportAgreementStatus>> GetReportAgreementStatus(int id_company) =>
            (await _context.Balances(a => a.id_company == id_company)).Select(b => b.Copy(new ReportAgreementStatus
            {
                status = b.to == null ? "OPEN" : b.payment_at != null ? "PAID" : b.payment_required == true ? "PENDING" : "CLOSED"
            })).ToList();

        /// <summary>A return is a negative transaction in the open period.</summary>
        public async Task CreateReturnTransaction(ReturnAgreementTransaction model)
        {
            await Find(model.id_agreement);
            if (model.amount <= 0) throw new KernelConflictException("A return takes a positive amount");
            // The newest period with no end; when there is none, the return is refused as a
            // conflict rather than put in a closed period.
            var period = await _context.AgreementPeriod.Where(p => p.id_agreement == model.id_agreement && p.to == null).OrderByDescending(p => p.id_agreement_period).FirstOrDefaultAsync()
                ?? throw new KernelConflictException("The agreement has no open period");
            _context.AgreementTransaction.Add(new AgreementTransaction
            {
                id_agreement = model.id_agreement, id_agreement_period = period.id_agreement_period, id_work_order = model.id_work_order, amount = -model.amount,
                concept = model.concept ?? "RETURN", id_user = model.id_user, created_at = DateTime.Now
            });
            await _context.SaveChangesAsync();
        }

        public Task<List<AgreementDetailReportTransaction>> GetAgreementDetailReportTransaction(int id_company) =>
            Transactions(t => _context.Agreements.Any(a => a.id_agreement == t.id_agreement && a.id_company == id_company));

        public Task<List<AgreementByCompany>> ListAgreementByCompany(int id_company) =>
            _context.Agreements.Where(a => a.id_company == id_company).Select(a => new AgreementByCompany { id_agreement = a.id_agreement, code = a.code, status = a.status }).ToListAsync();

        public async Task<List<PeriodsByAgreement>> ListPeriodsByAgreement(int id_agreement) =>
            (await _context.Balances(a => a.id_agreement == id_agreement)).Select(b => b.Copy<PeriodsByAgreement>()).ToList();
    }

    /// <summary>
    /// Extension on DbContextKernel that AgreementService and AgreementPaymentService use to
    /// compute period balances.
    /// </summary>
    public static class AgreementBalances
    {
        /// <summary>Every period of the agreements, numbered from 1 in order, with the sum of its transactions and of its payments.</summary>
        public static async Task<List<AgreementBalance>> Balances(this DbContextKernel context, Expression<Func<Agreement, bool>> where)
        {
            // Keyed by id, so each period can take its agreement's company and code.
            var agreements = await context.Agreements.Where(where).ToDictionaryAsync(a => a.id_agreement);
            var ids = agreements.Keys.ToList();
            // Transactions and payments of those agreements are loaded once and summed per period
            // in memory.
            var transactions = await context.AgreementTransaction.Where(t => ids.Contains(t.id_agreement)).ToListAsync();
            var payments = await context.AgreementPayment.Where(p => ids.Contains(p.id_agreement)).ToListAsync();
            // Periods are ordered by id before grouping, and GroupBy keeps that order within each
            // group. Numbering therefore follows id order: periods 7 and 9 of one agreement become
            // 1 and 2.
            return (await context.AgreementPeriod.Where(p => ids.Contains(p.id_agreement)).OrderBy(p => p.id_agreement_period).ToListAsync())
                .GroupBy(p => p.id_agreement).SelectMany(g => g.Select((p, i) =>
                {
                    var b = p.Copy(new AgreementBalance { id_company = agreements[p.id_agreement].id_company, code = agreements[p.id_agreement].code, number_period = i + 1 });
                    b.charges = transactions.Where(t => t.id_agreement_period == p.id_agreement_period).Sum(t => t.amount);
                    b.payments = payments.Where(x => x.id_agreement_period == p.id_agreement_period).Sum(x => x.amount);
                    // Charges of 1500 with a return of -200 and payments of 500 give charges of
                    // 1300 and a balance of 800.
                    b.balance = b.charges - b.payments;
                    return b;
                })).ToList();
        }
    }
}
