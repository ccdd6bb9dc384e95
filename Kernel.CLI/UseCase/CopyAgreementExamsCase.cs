/*
 * Copies the exam configuration of one agreement into another. Execute prompts until both an
 * origin and a target agreement id parse as integers and exist. It can optionally wipe the
 * target's tests and ranges with raw SQL. It then walks every test of the origin, finds or creates
 * the matching target test by exam and profile, and replaces that test's ranges with copies of the
 * origin's. RunRawQuery runs on its own SQL connection, separate from the EF context used for the
 * copy.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.CLI.UseCase
{
    public class CopyAgreementExamsCase
    {
        private readonly DbContextKernel _context;
        private readonly IConfiguration _config;

        public CopyAgreementExamsCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            string origin_text = "";
            var id_origin_agreement = -1;
            bool valid_origin_agreement = false;
            do
            {
                Console.Write($"Origin Agreement: ");
                origin_text = Console.ReadLine().ToLower();
                try
                {
                    // Convert.ToInt32 throws for text that is not a whole number or lies outside
                    // the Int32 range, for example abc or 9999999999, and the catch below then
                    // re-prompts.
                    id_origin_agreement = Convert.ToInt32(origin_text);
                }
                catch (Exception)
                {
                    Console.WriteLine("No is a valid ID");
                    continue;
                }

                // A parsed id is accepted only if an agreement with it exists; otherwise the
                // prompt repeats.
                if (await _context.Agreements.Where(a => a.id_agreement == id_origin_agreement).AnyAsync() == false)
                {
                    Console.WriteLine();
                    Console.WriteLine("Not Exist a Agreement with this Id");
                    continue;
                }

                valid_origin_agreement = true;
            }
            while (!valid_origin_agreement);

            string target_text = "";
            var id_target_agreement = -1;
            var valid_target_agreement = false;
            do
            {
                Console.Write($"Target Agreement: ");
                target_text = Console.ReadLine().ToLower();
                try
                {
                    id_target_agreement = Convert.ToInt32(target_text);
                }
                catch (Exception)
                {
                    Console.WriteLine("No is a valid ID");
                    continue;
                }
                if (await _context.Agreements.Where(a => a.id_agreement == id_target_agreement).AnyAsync() == false)
                {
                    Console.WriteLine();
                    Console.WriteLine("Not Exist a Agreement with this Id");
                    continue;
                }

                valid_target_agreement = true;
            } while (!valid_target_agreement);

            // Only the answer yes, ignoring case and surrounding spaces, clears the target; any
            // other text keeps its existing tests, which the copy below then updates in place.
            Console.Write($"Clear All Records in Agreement with Id: {id_target_agreement} ( YES /No - Other Text ): ");
            if (Console.ReadLine().Trim().ToLower() == "yes")
            {
                //Clear Old Data,

                Console.WriteLine($"Removing Old Data in Agreement {id_target_agreement} ..");

                // Ranges are deleted before tests because this query finds the target's ranges by
                // joining through tr_agreement_tests; deleting the tests first would leave the
                // join nothing to match.
                RunRawQuery(@$"delete from tr_agreement_test_ranges WHERE id_agreement_test_ranges IN (select t2.id_agreement_test_ranges from tr_agreement_test_ranges as t2 inner join tr_agreement_tests as t1 ON t1.id_agreement_test = t2.id_agreement_test WHERE t1.id_agreement = {id_target_agreement});");

                RunRawQuery(@$"delete from tr_agreement_tests WHERE id_agreement = {id_target_agreement};");
            }

            Console.WriteLine("Copying ..");
            // The origin is loaded eagerly with its tests and their ranges, since the loop below
            // reads both collections.
            var origin_agreement = await _context.Agreements
                .Include(a => a.AgreementTests).ThenInclude(at => at.AgreementTestRanges)
                .Where(a => a.id_agreement == id_origin_agreement).FirstOrDefaultAsync();

            var target_agreement = await _context.Agreements
                .Where(a => a.id_agreement == id_target_agreement).FirstOrDefaultAsync();

            foreach (var test in origin_agreement.AgreementTests)
            {
                // A target test matches an origin test on exam, profile and target agreement, so
                // running the copy again updates existing tests instead of duplicating them.
                var target_test = await _context.AgreementTests
                    .Where(at => at.id_exam == test.id_exam && at.id_profile == test.id_profile &&
                        at.id_agreement == target_agreement.id_agreement)
                .FirstOrDefaultAsync();

                if (target_test == null)
                {
                    target_test = new AgreementTest()
                    {
                        id_agreement = target_agreement.id_agreement,
                        id_profile = test.id_profile,
                        id_exam = test.id_exam
                    };

                    // The new test is saved at once so that its id_agreement_test holds the
                    // database value before the ranges below reference it.
                    await _context.AgreementTests.AddAsync(target_test);
                    await _context.SaveChangesAsync();
                }
                else
                {
                    // For an existing target test every old range is marked for removal, and the
                    // additions below complete the replacement. For example, if the target test
                    // has 1 range and the origin test has 3, the save leaves exactly those 3
                    // copies.
                    foreach (var old_range in await _context.AgreementTestRange.Where(atr => atr.id_agreement_test == target_test.id_agreement_test).ToListAsync())
                    {
                        _context.Remove(old_range);
                    }
                }

                foreach (var range in test.AgreementTestRanges)
                {
                    await _context.AgreementTestRange.AddAsync(new AgreementTestRange()
                    {
                        id_agreement_test = target_test.id_agreement_test,
                        min = range.min,
                        max = range.max,
                        percentage = range.percentage,
                    });
                }

                // One save per origin test commits that test's range removals and additions
                // together; target tests with no counterpart in the origin are left untouched.
                await _context.SaveChangesAsync();
            }

            Console.WriteLine("Process Finished Successfully. Press a Key to Continue.");
            Console.ReadKey();
            Console.Clear();
        }

        /// <summary>
        /// Opens a fresh connection from the KernelDataBase connection string on each call and
        /// closes it in the outer finally, even when a command throws.
        /// </summary>
        public void RunRawQuery(string query)
        {
            SqlConnection sqlConnection = new SqlConnection(_config.GetConnectionString("KernelDataBase"));
            sqlConnection.Open();
            try
            {
                // Constraint checks are turned off on every table for the delete. They are then turned
                // back on WITH CHECK, which revalidates existing rows, even when the delete fails.
                try
                {
                    new SqlCommand("EXEC sp_msforeachtable 'ALTER TABLE ? NOCHECK CONSTRAINT ALL'", sqlConnection).ExecuteNonQuery();
                    new SqlCommand(query, sqlConnection).ExecuteNonQuery();
                }
                finally
                {
                    new SqlCommand("EXEC sp_msforeachtable 'ALTER TABLE ? WITH CHECK CHECK CONSTRAINT ALL'", sqlConnection).ExecuteNonQuery();
                }
            }
            finally
            {
                sqlConnection.Close();
            }
        }
    }
}
