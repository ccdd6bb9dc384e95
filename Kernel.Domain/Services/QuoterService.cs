/*
 * Quotes stored through CatalogueService. Create and Update hand their test lines to Tests, which
 * adds the new ones and sets the quote's total from all its lines in the database. Views is the
 * single projection, newest quote first with its tests in id order, used by the listing, the PDF,
 * the search, the work-order lookup and the report. CreatePdfQuoter writes the quote with PdfSheet
 * under Temp and, when asked, mails the file through IEmailService.
 */
using System.Globalization;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Quoter;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Price quotes: a client's tests (exams or profiles) with their prices and total, coded C000001...; as a PDF,
    /// mailed if asked; a work order can take a quote's tests by its code.
    /// </summary>
    public class QuoterService : CatalogueService<Quoter>, IQuoterService
    {
        private readonly IEmailService _emailService;

        public QuoterService(DbContextKernel context, IEmailService emailService) : base(context)
        {
            _emailService = emailService;
        }

        // Adds the tests, naming exams from the catalogue when no name is given, and sets the quote's total.
        private async Task Tests(Quoter quoter, List<QuoterTestView> tests)
        {
            // Only lines with id_quoter_test 0 are new; lines already saved are neither changed
            // nor removed here.
            foreach (var test in tests.Where(x => x.id_quoter_test == 0))
            {
                var row = test.Copy(new QuoterTest { id_quoter = quoter.id_quoter });
                // The ?. leaves the name null when no exam comes back.
                row.name ??= (await _context.Exams.FindAsync(test.id_exam ?? 0))?.name;
                _context.QuoterTest.Add(row);
            }
            // The new lines are saved before summing so the total reads them from the database; a
            // quote with no lines totals 0.
            await _context.SaveChangesAsync();
            quoter.total = (await _context.QuoterTest.Where(x => x.id_quoter == quoter.id_quoter).Select(x => x.price).ToListAsync()).Sum();
            await _context.SaveChangesAsync();
        }

        public async Task<object> Create(CreateViewModel model, int userId)
        {
            // Add gives the quote its id, and the code is made from it: 42 becomes "C000042", and
            // D6 only pads, so 1234567 gives "C1234567". The user, date and code reach the
            // database with the saves in Tests.
            var quoter = await Add(model);
            quoter.id_user = userId;
            quoter.created_at = DateTime.Now;
            quoter.code = $"C{quoter.id_quoter:D6}";
            await Tests(quoter, model.tests);
            return new { quoter.id_quoter, quoter.code, quoter.total };
        }

        public async Task Update(UpdateViewModel model)
        {
            // Only name and email change; the branch and commercial line keep their values.
            var quoter = await Find(model.id_quoter);
            (quoter.name, quoter.email) = (model.name, model.email);
            await Tests(quoter, model.tests);
        }

        private static IQueryable<T> Views<T>(IQueryable<Quoter> query, DbContextKernel context) where T : ListQuoterViewModel, new() => query
            .OrderByDescending(x => x.id_quoter)
            .Select(x => new T
            {
                id_quoter = x.id_quoter, code = x.code, name = x.name, email = x.email, id_branch = x.id_branch, id_commercial_line = x.id_commercial_line,
                total = x.total, created_at = x.created_at,
                tests = context.QuoterTest.Where(t => t.id_quoter == x.id_quoter).OrderBy(t => t.id_quoter_test).Select(t => new QuoterTestView
                { id_quoter_test = t.id_quoter_test, id_exam = t.id_exam, id_profile = t.id_profile, name = t.name, price = t.price }).ToList()
            });

        public Task<List<ListQuoterViewModel>> List() => Views<ListQuoterViewModel>(_context.Quoter, _context).ToListAsync();

        public Task Delete(int id_quoter) => Remove(id_quoter);

        /// <summary>Removes a test from its quote (from the one given, if given) and sets the quote's total again.</summary>
        public async Task DeleteQuoterTest(int id_quoter_test, int? id_quoter = null)
        {
            var test = await _context.QuoterTest.FindAsync(id_quoter_test) ?? throw new KernelNotFoundException("Quote test not found");
            // When a quote is given, a test of another quote is refused before anything is
            // removed.
            if (id_quoter != null && test.id_quoter != id_quoter) throw new KernelConflictException("The test is not in this quote");
            _context.QuoterTest.Remove(test);
            // With an empty list, Tests only saves, which deletes the test, and then sets the
            // total again from the lines left.
            await Tests(await Find(test.id_quoter), new());
        }

        /// <summary>Writes the quote to Storage/Temp and returns the file name; mails it to the address given or the quote's.</summary>
        public async Task<string> CreatePdfQuoter(GetQuoterModel model)
        {
            var quoter = (await Views<ListQuoterViewModel>(_context.Quoter.Where(x => x.id_quoter == model.id_quoter), _context).FirstOrDefaultAsync())
                ?? throw new KernelNotFoundException("Quote not found");
            // The address given wins over the quote's; an address is required only when the mail
            // is sent.
            var to = model.email ?? quoter.email;
            if (model.send_email && string.IsNullOrWhiteSpace(to)) throw new KernelConflictException("The quote has no e-mail address");
            var branch = await _context.Branch.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.id_branch == quoter.id_branch);
            var sheet = new PdfSheet().Line($"Cotización {quoter.code}", true).Line(branch?.name).Line($"Fecha: {quoter.created_at:dd/MM/yyyy}")
                .Line($"Cliente: {quoter.name}").Line("");
            quoter.tests.ForEach(x => sheet.Line($"{x.name}    ${x.price:N2}"));
            var name = sheet.Line("").Line($"Total: ${quoter.total:N2}", true).Save("Temp", $"quoter-{quoter.code}-{Guid.NewGuid():N}.pdf");
            // The attachment path is rebuilt from the folder and the name Save gave back.
            if (model.send_email)
                await _emailService.Send(to, $"Cotización {quoter.code}", $"Se adjunta la cotización {quoter.code}.", KernelStorage.PathFor("Temp", name));
            return name;
        }

        /// <summary>The quote of that code made at the branch for the commercial line, to take its tests into a work order.</summary>
        public async Task<ListTestByWorkOrder> ListTestWorkOrder(string code_quoter, int id_branch, int id_commercial_line, int id_client, int id_company) =>
            await Views<ListTestByWorkOrder>(_context.Quoter.Where(x => x.code == code_quoter && x.id_branch == id_branch && x.id_commercial_line == id_commercial_line), _context)
                .FirstOrDefaultAsync() ?? throw new KernelNotFoundException("Quote not found");

        /// <summary>
        /// Parsed with the invariant culture and cut to its day; text that does not parse is a
        /// conflict, not an exception from the parser.
        /// </summary>
        private static DateTime Day(string date) =>
            DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day.Date : throw new KernelConflictException($"Wrong date: {date}");

        public Task<List<ListQuoterViewModel>> FindQuoter(int id_branch, int id_commercial_line, string code_or_name, string date)
        {
            var query = _context.Quoter.Where(x => x.id_branch == id_branch && x.id_commercial_line == id_commercial_line);
            // Like with % on each side matches the text anywhere in the code or name; a % or _ in
            // the text acts as a wildcard.
            if (!string.IsNullOrEmpty(code_or_name)) query = query.Where(x => EF.Functions.Like(x.code, $"%{code_or_name}%") || EF.Functions.Like(x.name, $"%{code_or_name}%"));
            if (!string.IsNullOrEmpty(date))
            {
                var day = Day(date);
                // From that midnight up to the next, so the whole day counts.
                query = query.Where(x => x.created_at >= day && x.created_at < day.AddDays(1));
            }
            return Views<ListQuoterViewModel>(query, _context).ToListAsync();
        }

        public async Task<QuoterInformation> ReportQuoter(string date_ini, string date_end)
        {
            // end is the midnight after date_end, used as an exclusive bound, so both days count
            // in full.
            DateTime ini = Day(date_ini), end = Day(date_end).AddDays(1);
            var quoters = await Views<ListQuoterViewModel>(_context.Quoter.Where(x => x.created_at >= ini && x.created_at < end), _context).ToListAsync();
            // Count and total are taken from the quotes fetched.
            return new QuoterInformation { count = quoters.Count, total = quoters.Sum(x => x.total), quoters = quoters };
        }
    }
}
