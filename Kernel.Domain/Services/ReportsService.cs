/*
 * Builds report data from the database context: price-history series for charts, the ten most
 * requested exams and profiles, and a company's billed tests. The billed tests come back either as
 * counts and amounts or as a PDF account statement that can also be e-mailed. Every report turns
 * its from/to strings into a period with DatePeriod.Of and filters created_at with >= start and <
 * end. The company reports all start from the private Tests query, which reads work orders, their
 * exams and profiles, their discounts and the details of invoices that are not cancelled.
 * DetailStaments groups those rows by work order, writes the lines with PdfLines and hands the
 * saved file's path to the e-mail service.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Reports;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Chart = System.Collections.Generic.List<Kernel.Domain.DTO.Configuration.Reports.ApexChartSerieViewModel<Kernel.Domain.DTO.Configuration.Reports.ApexChartSerieNodeViewModel>>;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Price histories, the most requested tests, and a company's tests (exams and profiles of its work orders,
    /// at their prices less the order's discounts) with the invoice in force each is on, as figures and as an account statement.
    /// </summary>
    public class ReportsService : IReportsService
    {
        private readonly DbContextKernel _context;
        private readonly IEmailService _emailService;

        public ReportsService(DbContextKernel context, IEmailService emailService)
        {
            _context = context;
            _emailService = emailService;
        }

        /// <summary>
        /// One billed line of a work order, either an exam or a profile. price is after that line's
        /// discounts, and invoice holds the serie-folio of a non-cancelled invoice, or null when
        /// the line is not invoiced.
        /// </summary>
        private class Test
        {
            public int id_work_order { get; set; }
            public string nim { get; set; }
            public DateTime created_at { get; set; }
            public decimal price { get; set; }
            public string invoice { get; set; }
        }

        /// <summary>
        /// Each date becomes a yyyy-MM-dd string on the x axis, with the price as y, in the order
        /// given. Two prices on the same day stay separate points.
        /// </summary>
        private static ApexChartSerieViewModel<ApexChartSerieNodeViewModel> Serie(string name, IEnumerable<(DateTime date, decimal price)> points) =>
            new() { name = name, data = points.Select(p => new ApexChartSerieNodeViewModel { x = p.date.ToString("yyyy-MM-dd"), y = p.price }).ToList() };

        /// <summary>
        /// which narrows Price to one exam or one profile. The result is a chart with exactly one
        /// serie, ordered by created_at, whose data is empty when the period has no prices.
        /// </summary>
        private async Task<Chart> Prices(string name, Func<IQueryable<Price>, IQueryable<Price>> which, string from, string to)
        {
            var (f, t) = DatePeriod.Of(from, to);
            var prices = await which(_context.Price).Where(p => p.created_at >= f && p.created_at < t).OrderBy(p => p.created_at).ToListAsync();
            return new Chart { Serie(name, prices.Select(p => (p.created_at, p.price))) };
        }

        /// <summary>
        /// The name lookup runs first, so an unknown exam id throws not-found instead of returning
        /// an empty chart.
        /// </summary>
        public async Task<Chart> GetExamPricesChart(int IdExam, string from, string to) =>
            await Prices((await _context.Exams.FindAsync(IdExam) ?? throw new KernelNotFoundException("Exam not found")).name, q => q.Where(p => p.id_exam == IdExam), from, to);

        public async Task<Chart> GetProfilePricesChart(int idProfile, string from, string to) =>
            await Prices((await _context.Profiles.FindAsync(idProfile) ?? throw new KernelNotFoundException("Profile not found")).name, q => q.Where(p => p.id_profile == idProfile), from, to);

        // A serie for each outside laboratory (or the one asked for) that prices the exam.
        public async Task<Chart> GetPricesExternalTest(int idExam, string from, string to, int id_external_laboratory)
        {
            var (f, t) = DatePeriod.Of(from, to);
            // Joins each price to its outside test and laboratory. An id_external_laboratory of 0
            // takes every laboratory.
            var rows = await (from p in _context.ExternalLaboratoryTestPrices
                              join x in _context.ExternalLaboratoryTests on p.id_external_laboratory_test equals x.id_external_laboratory_test
                              join l in _context.ExternalLaboratories on x.id_external_laboratory equals l.id_external_laboratory
                              where x.id_exam == idExam && (id_external_laboratory == 0 || l.id_external_laboratory == id_external_laboratory) && p.created_at >= f && p.created_at < t
                              orderby p.created_at
                              select new { l.name, p.created_at, p.price }).ToListAsync();
            // Rows are already ordered by created_at, and grouping by laboratory name keeps that
            // order inside each serie; a laboratory with no price in the period gets no serie.
            return rows.GroupBy(r => r.name).Select(g => Serie(g.Key, g.Select(r => (r.created_at, r.price)))).ToList();
        }

        private static ChartPopularExamsViewModel Popular(IEnumerable<(string label, int count)> top) =>
            new() { labels = top.Select(x => x.label).ToList(), series = top.Select(x => x.count).ToList() };

        // The ten exams most requested in work orders of the period.
        public async Task<ChartPopularExamsViewModel> GetPopularExamns(string since, string to)
        {
            var (f, t) = DatePeriod.Of(since, to);
            // Counts work-order exam rows, so an exam listed twice on one order counts twice. Ties
            // in count are ordered by name before the first ten are taken.
            var top = await (from e in _context.WorkOrderExam join w in _context.WorkOrder on e.id_work_order equals w.id_work_order join x in _context.Exams on e.id_exam equals x.id_exam
                             where w.created_at >= f && w.created_at < t group e by new { x.id_exam, x.name } into g orderby g.Count() descending, g.Key.name
                             select new { g.Key.name, n = g.Count() }).Take(10).ToListAsync();
            return Popular(top.Select(x => (x.name, x.n)));
        }

        public async Task<ChartPopularExamsViewModel> GetPopularProfile(string since, string to)
        {
            var (f, t) = DatePeriod.Of(since, to);
            // Same counting as for exams, over the work-order profile rows.
            var top = await (from p in _context.WorkOrderProfile join w in _context.WorkOrder on p.id_work_order equals w.id_work_order join x in _context.Profiles on p.id_profile equals x.id_profile
                             where w.created_at >= f && w.created_at < t group p by new { x.id_profile, x.name } into g orderby g.Count() descending, g.Key.name
                             select new { g.Key.name, n = g.Count() }).Take(10).ToListAsync();
            return Popular(top.Select(x => (x.name, x.n)));
        }

        // Exams (unless a profile is asked for) and profiles (unless an exam is) of the company's work orders, at what they cost;
        // as on an invoice, what costs nothing (a profile's exams) is no test of its own.
        private async Task<List<Test>> Tests(int id_company, int? id_agreement, string from, string to, int? id_exam, int? id_profile)
        {
            var (f, t) = DatePeriod.Of(from, to);
            // Left as a query and composed into both reads below; a null id_agreement takes all of
            // the company's orders in the period.
            var orders = _context.WorkOrder.Where(w => w.id_company == id_company && (id_agreement == null || w.id_agreement == id_agreement) && w.created_at >= f && w.created_at < t);
            // Only invoices without cancelled_at count. folio joins serie and folio with a hyphen,
            // so serie A and folio 15 give A-15.
            var invoiced = from d in _context.InvoiceDetails join i in _context.Invoices on d.id_invoice equals i.id_invoice where i.cancelled_at == null select new { d.id_work_order, d.id_exam, d.id_profile, folio = i.serie + "-" + i.folio };
            // Exams are skipped entirely when a profile is asked for. The price subtracts the
            // discounts tied to that work-order exam, and invoice takes the first matching folio.
            var exams = await (from w in orders join e in _context.WorkOrderExam on w.id_work_order equals e.id_work_order
                               where id_profile == null && (id_exam == null || e.id_exam == id_exam)
                               select new Test { id_work_order = w.id_work_order, nim = w.nim, created_at = w.created_at, price = e.price - _context.WorkOrderDiscount.Where(d => d.id_work_order_exam == e.id_work_order_exam).Sum(d => d.amount),
                                   invoice = invoiced.Where(d => d.id_work_order == w.id_work_order && d.id_exam == e.id_exam).Select(d => d.folio).FirstOrDefault() }).ToListAsync();
            // Mirrors the exam read: profiles are skipped when an exam is asked for, and discounts
            // and folios are matched on the profile instead.
            var profiles = await (from w in orders join p in _context.WorkOrderProfile on w.id_work_order equals p.id_work_order
                                  where id_exam == null && (id_profile == null || p.id_profile == id_profile)
                                  select new Test { id_work_order = w.id_work_order, nim = w.nim, created_at = w.created_at, price = p.price - _context.WorkOrderDiscount.Where(d => d.id_work_order_profile == p.id_work_order_profile).Sum(d => d.amount),
                                      invoice = invoiced.Where(d => d.id_work_order == w.id_work_order && d.id_profile == p.id_profile).Select(d => d.folio).FirstOrDefault() }).ToListAsync();
            // Lines at zero or less are dropped, so a line priced 100 with discounts of 100 is no
            // test. The rest are ordered by order date, then by work order id.
            return exams.Concat(profiles).Where(x => x.price > 0).OrderBy(x => x.created_at).ThenBy(x => x.id_work_order).ToList();
        }

        // Writes the statement to Storage/Temp (and mails it to the company when asked); returns the file name.
        public async Task<string> DetailStaments(GetInformationStamentTransactions model)
        {
            var company = await _context.Company.FindAsync(model.id_company) ?? throw new KernelNotFoundException("Company not found");
            var tests = await Tests(model.id_company, null, model.date_from, model.date_to, null, null);
            // One statement line per work order, with its tests' prices summed and its distinct
            // folios listed. Tests without a folio show as "not invoiced", so tests of 120 on A-15
            // and 80 uninvoiced read 200.00 with "A-15 not invoiced". A blank line and the totals
            // line follow.
            var lines = tests.GroupBy(x => (x.id_work_order, x.nim, x.created_at))
                .Select(g => $"{g.Key.created_at:yyyy-MM-dd}   {g.Key.nim}   {g.Sum(x => x.price):0.00}   {string.Join(" ", g.Select(x => x.invoice ?? "not invoiced").Distinct())}")
                .Append("").Append($"Total {tests.Sum(x => x.price):0.00}   Invoiced {tests.Where(x => x.invoice != null).Sum(x => x.price):0.00}   Not invoiced {tests.Where(x => x.invoice == null).Sum(x => x.price):0.00}").ToList();
            var title = $"Account statement of {company.name}";
            // The PDF is written before the e-mail check, so the file exists even when sending
            // stops for a missing address.
            var name = PdfLines.Save("Temp", "statement", title, lines);
            if (model.send_email)
            {
                // Checked only when sending is asked for; when it throws, the file name is not
                // returned.
                if (string.IsNullOrEmpty(company.email)) throw new KernelConflictException("The company has no e-mail address");
                await _emailService.Send(company.email, title, string.Join("\n", lines), KernelStorage.PathFor("Temp", name));
            }
            return name;
        }

        public async Task<ExamPercentageInvoiceViewModel> GetTestPercentageExamInvoice(int id_company, int? id_agreement, string from, string to, int? id_exam, int? id_profile)
        {
            var tests = await Tests(id_company, id_agreement, from, to, id_exam, id_profile);
            var invoiced = tests.Where(x => x.invoice != null).ToList();
            // percentage is by number of tests, not by amount, rounded to two places: 3 invoiced
            // of 8 gives 37.5. With no tests it is 0, which avoids dividing by zero.
            return new ExamPercentageInvoiceViewModel { total_tests = tests.Count, invoiced_tests = invoiced.Count, total_amount = tests.Sum(x => x.price), invoiced_amount = invoiced.Sum(x => x.price),
                percentage = tests.Count == 0 ? 0 : Math.Round(100m * invoiced.Count / tests.Count, 2) };
        }

        public async Task<ExamPercentageInvoiceViewModel> GetTestSumPrice(int id_company, int? id_agreement, string from, string to, int? id_exam, int? id_profile)
        {
            var tests = await Tests(id_company, id_agreement, from, to, id_exam, id_profile);
            // Fills only the count and the total; the invoiced fields and the percentage keep
            // their defaults.
            return new ExamPercentageInvoiceViewModel { total_tests = tests.Count, total_amount = tests.Sum(x => x.price) };
        }
    }
}
