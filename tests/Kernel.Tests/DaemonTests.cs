/*
 * Seeds agreements, periods and work orders in a fresh database and runs the daemon program with a
 * job number, then checks what it wrote. Job 3 sets volume discounts and rolls over periods. The
 * sync jobs pull catalogue records from a stub HTTP server that plays the outside system, running
 * twice to show that a changed record is updated instead of added again.
 */
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Tests;

public class DaemonTests
{
    [Fact]
    public void Job3_sets_volume_discounts_closes_due_periods_and_carries_the_SALDO_balance()
    {
        var p = new ConsoleProgram();
        using (var c = p.Context())
        {
            // Agreement 1 uses SALDO with a 30-day periodicity and an open period from 40 days ago
            // holding an opening balance of 500. Exam 7 earns 10% for 1-5 orders and 20% for 5-10.
            // Agreement 2 uses CREDITO and its period began 2 days ago.
            c.AddRange(new Exam { id_exam = 7 },
                new Agreement { id_agreement = 1, status = true, payment_periodicity = 30, FinancingMethods = new() { name = "SALDO" },
                    AgreementTests = [new() { id_exam = 7, AgreementTestRanges = [new() { min = 1, max = 5, percentage = 10 }, new() { min = 5, max = 10, percentage = 20 }] }] },
                new Agreement { id_agreement = 2, status = true, FinancingMethods = new() { name = "CREDITO" } },
                new AgreementPeriod { id_agreement_period = 1, id_agreement = 1, from = DateTime.Now.AddDays(-40) },
                new AgreementPeriod { id_agreement_period = 2, id_agreement = 2, from = DateTime.Now.AddDays(-2) },
                new AgreementTransaction { id_agreement = 1, id_agreement_period = 1, is_period_transaction = true, amount = 500 });
            // Two work orders of exam 7, each with a 200 charge and a discount line with no
            // amount, which job 3 must fill in.
            for (var w = 1; w <= 2; w++)
                c.AddRange(new WorkOrderExam { id_work_order_exam = w, id_work_order = w, id_exam = 7 }, new WorkOrderDiscount { id_work_order_discount = w, id_work_order_exam = w },
                    new AgreementTransaction { id_agreement = 1, id_agreement_period = 1, id_work_order = w, id_work_order_exam = w, amount = 200 },
                    new AgreementTransaction { id_agreement = 1, id_agreement_period = 1, id_work_order = w, id_work_order_exam = w, id_work_order_discount = w });
            c.SaveChanges();
        }

        p.Run("Kernel.Daemon", "", "3");

        using var db = p.Context();
        // Two orders fall in the 1-5 range, so each discount is 10% of 200, that is -20.
        Assert.All(db.WorkOrderDiscount, d => Assert.Equal((-20m, 10f), (d.amount, d.percentage)));
        var old = db.AgreementPeriod.Where(x => x.id_agreement_period <= 2).OrderBy(x => x.id_agreement_period).ToList();
        Assert.All(old, x => Assert.NotNull(x.to));
        // Both old periods are closed, but only the CREDITO one is marked as requiring payment.
        Assert.Equal(new bool?[] { null, true }, old.Select(x => x.payment_required));
        var saldo = db.AgreementPeriod.Single(x => x.id_agreement == 1 && x.to == null);
        Assert.Single(db.AgreementPeriod, x => x.id_agreement == 2 && x.to == null);
        // The new SALDO period carries 500 + 200 + 200 - 20 - 20 = 860 forward.
        Assert.Equal(860m, db.AgreementTransaction.Single(x => x.id_agreement_period == saldo.id_agreement_period && x.is_period_transaction).amount);
    }

    [Theory]
    [InlineData("1", "Dalvetix", "commercial_lines", "id_dalvetix_commercial_line", "name")]
    [InlineData("2", "Helen", "branches", "id_helen_branch", "name")]
    [InlineData("4", "Helen", "machine_models", "id_helen_machine_model", "model")]
    [InlineData("5", "Helen", "sampling_items", "id_helen_sampling_item", "name")]
    [InlineData("6", "Helen", "users", "id_helen_users", "username")]
    [InlineData("7", "Helen", "transports", "id_helen_transport", "name")]
    public void Sync_job_creates_the_outside_records_then_updates_a_changed_one(string job, string system, string catalogue, string id, string field)
    {
        var p = new ConsoleProgram();
        // Reads the outside system's Url and Token from the daemon's own settings, so the stub
        // listens where the daemon will call.
        var outside = new ConfigurationBuilder().AddJsonFile(Path.Combine(ConsoleProgram.Root, "Kernel.Daemon", "appsettings.json")).Build().GetSection(system);
        var file = Path.Combine(p.WorkingFolder, "records.json");
        // The $$ raw string keeps single braces literal. Record 1 takes the given value and record
        // 2 is always "B".
        void Hold(string first) => File.WriteAllText(file, $$"""{"{{catalogue}}": [{"{{id}}": 1, "{{field}}": "{{first}}"}, {"{{id}}": 2, "{{field}}": "B"}]}""");
        Hold("A");
        using var standIn = p.Start("stubs/OutsideSystem", file, new Uri(outside["Url"]).Port.ToString(), outside["Token"]);
        try
        {
            using var http = new HttpClient();
            // Waits up to 60 seconds until the stub accepts connections. Any HTTP answer counts,
            // because GetAsync throws only when the request itself fails.
            SpinWait.SpinUntil(() => { try { http.GetAsync(outside["Url"]).Wait(); return true; } catch { return false; } }, 60_000);
            p.Run("Kernel.Daemon", "", job);
            Hold("A2");
            p.Run("Kernel.Daemon", "", job);
        }
        finally { standIn.Kill(true); }

        using var db = p.Context();
        // Finds the table through the one entity type that has the id property, so the query needs
        // no table name per case.
        var table = db.Model.GetEntityTypes().Single(e => e.FindProperty(id) != null).GetTableName();
        // Record 1 must read "A2" after the second run, with no extra row, so the second run
        // updated the existing record.
        Assert.Equal(["A2", "B"], db.Database.SqlQueryRaw<string>($"SELECT {field} AS Value FROM \"{table}\" ORDER BY {id}").ToList());
    }
}
