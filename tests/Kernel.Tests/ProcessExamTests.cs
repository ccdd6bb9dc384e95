/*
 * Integration tests for the ProcessExam endpoints, each run against its own KernelApi. Every test
 * calls Seed first. Seed makes exams and a profile through the API, then writes work orders, their
 * exams, one result and one validated analyte straight into the database. The tests then check
 * status codes, listings and the stored id_estatus_exam values, where 3, 4 and 5 are the states
 * the tests treat as captured, validated and released.
 */
using System.Net;
using Kernel.Entities.Configuration;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class ProcessExamTests
{
    // Exams A, B (in the profile "panel") and C; N1 (today, branch 1): A and B of the profile validated, C captured
    // and A's value validated; N2 (ten days ago, branch 2): C validated. Returns the work orders and their exams.
    private static async Task<(HttpClient, int[], int[])> Seed(KernelApi api)
    {
        var client = await api.SignedIn(admin: true);
        var e = new List<int>();
        foreach (var code in new[] { "A", "B", "C" })
            e.Add((await Send(client, "POST", "api/Exam", new { code, name = "exam " + code, individual_sale = true, is_simple = true })).GetProperty("id_exam").GetInt32());
        var profile = (await Send(client, "POST", "api/Profiles", new { code = "P", name = "panel", exams = new[] { e[0], e[1] } })).GetProperty("id_profile").GetInt32();
        using var db = api.Context();
        var orders = new[] { new WorkOrder { nim = "N1", id_branch = 1, created_at = DateTime.Now }, new WorkOrder { nim = "N2", id_branch = 2, created_at = DateTime.Now.AddDays(-10) } };
        db.WorkOrder.AddRange(orders);
        // The profile row is saved together with the work orders so that its generated id can be
        // put on the exam rows below.
        var wop = db.WorkOrderProfile.Add(new WorkOrderProfile { id_profile = profile }).Entity;
        // Ids for orders and wop exist only after this save, and the rows below read both.
        db.SaveChanges();
        // Each tuple is (order index, exam id, status, profile link), with 0 meaning no profile.
        // The rows are A at 4 and B at 4 under the profile, C at 3 on N1 and C at 4 on N2, in the
        // same order as woe in the tests.
        var rows = new[] { (0, e[0], 4, wop.id_work_order_profile), (0, e[1], 4, wop.id_work_order_profile), (0, e[2], 3, 0), (1, e[2], 4, 0) }
            .Select(r => db.WorkOrderExam.Add(new WorkOrderExam { id_work_order = orders[r.Item1].id_work_order, id_exam = r.Item2, id_estatus_exam = r.Item3, id_work_order_profile = r.Item4 == 0 ? null : r.Item4 }).Entity).ToArray();
        // The exam rows are saved before the result because the result needs
        // rows[0].id_work_order_exam.
        db.SaveChanges();
        var result = db.WorkOrderExamResult.Add(new WorkOrderExamResult { id_exam = e[0], id_work_order_exam = rows[0].id_work_order_exam }).Entity;
        db.SaveChanges();
        // Only A's analyte carries a validation user and date, and the removal test expects that
        // date to be cleared.
        db.WorkOrderExamAnalyte.Add(new WorkOrderExamAnalyte { id_work_order_exam_result = result.id_work_order_exam_result, number = 5, id_user_validation = 1, date_validation = DateTime.Now });
        db.SaveChanges();
        return (client, orders.Select(o => o.id_work_order).ToArray(), rows.Select(r => r.id_work_order_exam).ToArray());
    }

    /// <summary>
    /// Ordering by id keeps the string in seed order, so a fresh seed reads 4,4,3,4.
    /// </summary>
    private static string Statuses(KernelApi api) => string.Join(",", api.Context().WorkOrderExam.OrderBy(x => x.id_work_order_exam).Select(x => x.id_estatus_exam));

    [Fact]
    public async Task Work_orders_are_found_by_date_and_nim_range_with_their_profiles_and_exams()
    {
        using var api = new KernelApi();
        var (client, orders, _) = await Seed(api);
        // A twenty-day window holds both N1 (today) and N2 (ten days back).
        var day = new { date_from = DateTime.Today.AddDays(-20), date_to = DateTime.Today };
        Assert.Equal("N1,N2", Column(await Send(client, "POST", "api/ProcessExam/ListNims", day), "nim"));
        Assert.Equal("N2", Column(await Send(client, "POST", "api/ProcessExam/ListNims", new { day.date_from, day.date_to, id_branch = 2 }), "nim"));
        // Starting today drops N2 even though it also has a status-4 exam.
        Assert.Equal("N1", Column(await Send(client, "POST", "api/ProcessExam/ListNims", new { date_from = DateTime.Today, day.date_to, id_estatus_exam = 4 }), "nim"));
        var range = await Send(client, "POST", "api/ProcessExam/ListNimsFromRangeNim", new { nim_from = "N0", nim_to = "N1" });
        // N1 has three exams, and A and B are at status 4, which gives 3 and 2.
        Assert.Equal("N1:3:2", $"{Column(range, "nim")}:{Column(range, "exams")}:{Column(range, "validated")}");
        var items = await Send(client, "GET", $"api/ProcessExam/ListProfileAndExams/{orders[0]}");
        // The profile comes back as one item with its own name, ahead of the standalone exam C,
        // and A and B are nested in its exams.
        Assert.Equal("panel,exam C", Column(items));
        Assert.Equal("exam A,exam B", Column(items[0].GetProperty("exams")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/ProcessExam/ListProfileAndExams/999"));
    }

    [Fact]
    public async Task Authorising_releases_the_validated_exams_of_the_work_orders()
    {
        using var api = new KernelApi();
        var (client, orders, woe) = await Seed(api);
        // One unknown id makes the whole call fail, and the next assert shows that N1's exams were
        // not touched either.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/ProcessExam/Authorized", new[] { orders[0], 999 }));
        Assert.Equal("4,4,3,4", Statuses(api));
        await Send(client, "POST", "api/ProcessExam/Authorized", orders);
        // Every status-4 row across both orders becomes 5, while the captured C on N1 stays at 3.
        Assert.Equal("5,5,3,5", Statuses(api));
        Assert.Contains("\"id_estatus\":5", api.Context().WorkOrderExamLog.Single(l => l.id_work_order_exam == woe[3]).logs);
    }

    [Fact]
    public async Task Removing_validation_takes_an_exam_or_its_whole_profile_back_to_captured()
    {
        using var api = new KernelApi();
        var (client, orders, woe) = await Seed(api);
        // Pointing at B alone also sends A back because both share the profile row; C on N2 stays
        // at 4.
        await Send(client, "GET", $"api/ProcessExam/RemoveValidationFromExamOrProfile/{woe[1]}");
        Assert.Equal("3,3,3,4", Statuses(api));
        Assert.Null(api.Context().WorkOrderExamAnalyte.Single().date_validation);
        Assert.Contains("\"id_estatus\":3", api.Context().WorkOrderExamLog.Single(l => l.id_work_order_exam == woe[0]).logs);
        // C on N1 is already at 3, so asking to remove its validation is refused with Conflict.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", $"api/ProcessExam/RemoveValidation/{orders[0]}", new[] { new { id_work_order_exam = woe[2] } }));
        await Send(client, "POST", $"api/ProcessExam/RemoveValidation/{orders[1]}", new[] { new { id_work_order_exam = woe[3] } });
        Assert.Equal("3,3,3,3", Statuses(api));
    }
}
