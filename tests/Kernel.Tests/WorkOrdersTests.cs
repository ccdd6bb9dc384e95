/*
 * Integration tests for the work-order API and the sample, sampling and tracking routes around it,
 * run against an in-process API. Every test first calls Setup, which signs in an admin client and
 * seeds the same patients, rates, prices, profile, doctor and printer point. The test then drives
 * the routes through the small Get/Post/Put/Code/Bytes helpers and reads JSON replies with the
 * Json extensions at the end. Expected totals and balances are traced from the seeded prices, so
 * changing a seeded price means changing those numbers too.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using ClosedXML.Excel;
using Kernel.Entities.Configuration;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;
using static System.Net.HttpStatusCode;

namespace Kernel.Tests;

public class WorkOrdersTests : IDisposable
{
    /// <summary>
    /// Days and Period put today in the route form and the query form used by the date-range
    /// routes. Nim is the day's prefix, and the first order of the day is expected to get Nim
    /// followed by "0001".
    /// </summary>
    private static readonly string Today = $"{DateTime.Now:yyyy-MM-dd}", Days = $"{Today}/{Today}", Period = $"date_from={Today}&date_to={Today}", Nim = $"{DateTime.Now:yyMMdd}001";
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test gets its own api and Dispose
    /// releases it after that test.
    /// </summary>
    private readonly KernelApi api = new();
    /// <summary>
    /// Stays null until Setup runs, so every helper that sends a request needs Setup to be awaited
    /// first.
    /// </summary>
    private HttpClient client;

    public void Dispose() => api.Dispose();

    /// <summary>
    /// Uses its own short-lived context and saves before returning, so the rows are visible to the
    /// next API call.
    /// </summary>
    private async Task Seed(params object[] rows)
    {
        using var db = api.Context();
        db.AddRange(rows);
        await db.SaveChangesAsync();
    }

    // Patient/company 1: default rate (exams 1, 2: 100, 40; profile 7 of exam 2: 250); 2: rate 2 (exam 2: 60)
    private async Task Setup()
    {
        client = await api.SignedIn(admin: true);
        await Seed(new Patient { name = "Ana", paternal_surname = "Diaz" }, new Patient { name = "Luis" },
            new Section { id_section = 5, name = "Chemistry" }, new Exam { id_exam = 1, name = "Glucose", id_section = 5 }, new Exam { id_exam = 2, name = "Urea" }, new Exam { id_exam = 3 },
            new Rate { id_rate = 1, is_default = true }, new Rate { id_rate = 2 }, new Company { id_company = 1 }, new Company { id_company = 2, id_rate = 2 },
            new Price { id_rate = 1, id_exam = 1, price = 100 }, new Price { id_rate = 1, id_exam = 2, price = 40 }, new Price { id_rate = 2, id_exam = 2, price = 60 }, new Price { id_rate = 1, id_profile = 7, price = 250 },
            new Profile { id_profile = 7, name = "Basic" }, new ProfileExam { id_profile = 7, id_exam = 2 }, new Doctor { id_doctor = 9, name = "Dr. Ruiz" }, new PrinterPoint { id_printer_point = 4 });
    }

    private static object Order(int patient, decimal paid, params object[] tests) =>
        new { id_patient = patient, id_company = patient, id_branch = 1, id_commercial_line = 1, tests, id_doctors = new[] { 9 }, payments = new[] { new { id_pay_method = 1, amount = paid } } };

    // api/WorkOrder/url, or api/url after a leading slash
    private static string Url(string url) => url.StartsWith('/') ? "api" + url : "api/WorkOrder/" + url;
    private Task<JsonElement> Get(string url) => Send(client, "GET", Url(url));
    /// <summary>
    /// Without a body, an empty JSON array is sent instead of no content.
    /// </summary>
    private Task<JsonElement> Post(string url, object body = null) => Send(client, "POST", Url(url), body ?? new object[0]);
    private Task<JsonElement> Put(string url, object body) => Send(client, "PUT", Url(url), body);
    /// <summary>
    /// Returns only the status code, for the cases expected to fail with Conflict, NotFound or
    /// Forbidden.
    /// </summary>
    private Task<HttpStatusCode> Code(string method, string url, object body = null) => Status(client, method, Url(url), body);
    private Task<JsonElement> Make(int patient, params object[] tests) => Post("Create", Order(patient, 0, tests));
    /// <summary>
    /// Creates an unpaid order and keeps only its id.
    /// </summary>
    private async Task<int> Create(int patient, params object[] tests) => (await Make(patient, tests)).I("id_work_order");

    /// <summary>
    /// Sends raw so PDF, Excel or text bodies can be read. It asserts OK first, so a failed
    /// download stops the test here and not while the file is parsed.
    /// </summary>
    private async Task<byte[]> Bytes(string method, string url, object body = null)
    {
        var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), Url(url)) { Content = body == null ? null : JsonContent.Create(body) });
        Assert.Equal(OK, response.StatusCode);
        return await response.Content.ReadAsByteArrayAsync();
    }

    /// <summary>
    /// Always a POST, with the body decoded as UTF-8. It is used for routes that answer with plain
    /// text, such as sticker file names and tracking summaries.
    /// </summary>
    private async Task<string> Text(string url, object body = null) => System.Text.Encoding.UTF8.GetString(await Bytes("POST", url, body ?? new object[0]));
    /// <summary>
    /// Opens the PDF read-only just to count its pages.
    /// </summary>
    private static int Pages(byte[] pdf) => PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.ReadOnly).PageCount;

    [Fact]
    public async Task Orders_take_the_number_of_the_day_are_priced_found_and_detailed()
    {
        await Setup();
        // With no orders yet, the next day number for branch 1 is 1. After two orders it is 3.
        Assert.Equal(1, (await Get("/WorkOrderDay/MakeNumberWorkOrder/1")).GetInt32());
        var a = await Post("Create", Order(1, 50, new { id_exam = 1, discount = 10 }, new { id_profile = 7 }));
        await Make(2, new { id_exam = 2 });
        // Discount appears to be a percentage: 100 less 10% is 90, plus the 250 profile gives 340.
        // The 50 paid leaves 290.
        Assert.Equal((Nim + "0001", 340m, 290m), (a.S("nim"), a.D("total"), a.D("balance")));
        Assert.Equal(3, (await Get("/WorkOrderDay/MakeNumberWorkOrder/1")).GetInt32());
        var id = a.I("id_work_order");

        var detail = await Get($"DetailWorkOrder/{id}");
        Assert.Equal(("Ana Diaz", "Basic,Glucose,Urea", "Dr. Ruiz"), (detail.S("name_patient"), Column(detail.P("tests")), Column(detail.P("doctors"))));
        Assert.Equal(",Chemistry,", Column(await Get($"LisDetailWorkOrderTest/{id}"), "section"));
        // The discount amount is 10, which is 10% of glucose's 100.
        Assert.Equal(10m, (await Get($"GetWorkOrdersDiscounts/{Days}/1/0"))[0].D("amount"));
        await Seed(new CommercialLine { id_commercial_line = 2, id_rate = 2 }, new Price { id_rate = 2, id_exam = 1, price = 95 });
        var edit = await Get($"DetailWorkOrderById/{id}/2");
        Assert.Equal((95m, 10m, 335.5m), (edit.P("tests")[1].D("price"), edit.P("tests")[1].D("discount"), edit.D("total")));
        Assert.Equal(335.5m, (await Put("UpdateWorkOrder", edit)).D("total"));

        // Exam 3 has no price on the default rate, and creating the order is expected to conflict.
        Assert.Equal(Conflict, await Code("POST", "Create", Order(1, 0, new { id_exam = 3 })));
        // Two orders exist, and both numbers start with the day's prefix.
        Assert.Equal(2, (await Get($"SearchWorkOrderFromNim/{Nim}")).GetArrayLength());
        Assert.Equal(id, (await Post("GetInformationWorkOrder", new { nim = a.S("nim") })).I("id_work_order"));
        // The section filter keeps only this order, since the patient 2 order holds urea, which
        // has no section.
        Assert.Equal($"{id}", Column(await Post($"ListWorkOrder/{Today},{Today},1", new[] { new { id_section = 5 } }), "id_work_order"));

        // Patient 99 was never seeded.
        Assert.Equal(NotFound, await Code("POST", "Create", Order(99, 0, new { id_exam = 1 })));
        // A non-admin client is refused even before the order body is checked.
        Assert.Equal(Forbidden, await Status(await api.SignedIn(admin: false), "POST", "api/WorkOrder/Create", Order(1, 0)));
    }

    [Fact]
    public async Task Orders_are_edited_settled_refunded_cancelled_and_deleted()
    {
        await Setup();
        // Urea on rate 1 costs 40, so paying 30 leaves 10.
        var id = (await Post("Create", Order(1, 30, new { id_exam = 2 }))).I("id_work_order");
        // The micro order's reply, taken as text, is compared later with the nim column of List.
        var other = (await Post("CreteMicro", Order(2, 0, new { id_exam = 2 }))).ToString();
        // Moving to company 2 reprices urea at 60 on rate 2, and the 30 already paid leaves 30.
        var edited = await Put("UpdateWorkOrder", new { id_work_order = id, id_company = 2, tests = new[] { new { id_exam = 2 } } });
        Assert.Equal(30m, edited.D("balance"));
        Assert.Equal(60m, (await Get($"DetailWorkOrderById/{id}/1")).P("tests")[0].D("price"));
        // An order may not be left with no tests.
        Assert.Equal(Conflict, await Code("PUT", "UpdateWorkOrder", new { id_work_order = id, tests = new object[0] }));

        // The 30 left on the edited order plus the 60 on the unpaid micro order gives 90.
        Assert.Equal(90m, (await Get("DetailCredit/1")).EnumerateArray().Sum(x => x.D("balance")));
        await Put("LiquidedWorkOrder", new { id_work_order = id, id_pay_method = 2 });
        // Once settled, the order cannot be settled again.
        Assert.Equal(Conflict, await Code("PUT", "LiquidedWorkOrder", new { id_work_order = id }));
        // 61 is more than the 60 paid on the order, 30 at creation and 30 when settled.
        Assert.Equal(Conflict, await Code("PUT", "SaveDevolution", new { id_work_order = id, amount = 61 }));
        await Put("SaveDevolution", new { id_work_order = id, amount = 10, reason = "late" });

        var cut = await Get("DetailAmount/1");
        Assert.Equal((2, 60m, 10m, 70m), (cut.I("work_orders"), cut.D("paid"), cut.D("devolutions"), cut.D("pending")));
        Assert.Equal(0m, (await Get("DetailAmount/2")).D("devolutions"));
        Assert.Equal(10m, (await Post("DetailCash", new { date_from = Today, date_to = Today }))[0].D("devolutions"));
        var cash = await Get($"DetailCreditCash/1?{Period}");
        // Cash of 50 is the 60 paid less the 10 refunded.
        Assert.Equal((50m, 70m), (cash.D("cash"), cash.D("credit")));
        Assert.Equal(2, (await Get($"ListGlobalCash/{Days}"))[0].I("work_orders"));

        await Put("CancelWorkOrder", new { id_work_order = id, reason = "duplicate" });
        Assert.Equal(Conflict, await Code("PUT", "CancelWorkOrder", new { id_work_order = id }));
        // Cancelling is expected to leave status 20 on the order.
        Assert.Equal(20, (await Get($"DetailWorkOrder/{id}")).I("id_estatus_order"));
        Assert.Equal(OK, await Code("DELETE", $"{id}"));
        // After the delete, only the micro order is left in the list.
        Assert.Equal(other, Column(await Get("List"), "nim"));
    }

    [Fact]
    public async Task Doctors_comments_status_and_patient_files_are_kept()
    {
        await Setup();
        var id = await Create(1, new { id_exam = 1 });
        // Doctor 9 is already on the order from creation, so adding it twice conflicts.
        Assert.Equal(Conflict, await Code("POST", $"SaveDoctor/{id}?id_doctor=9"));
        var doctor = (await Get($"DetailWorkOrder/{id}")).P("doctors")[0].I("id_work_order_doctor");
        Assert.Equal(OK, await Code("DELETE", $"DeleteDoctor/{doctor}"));
        await Post($"SaveDoctor/{id}?id_doctor=9");
        await Put("SaveGlobalCommentsWorkOrder", new { id_work_order = id, comments = "fasting" });
        await Put("UpdateStatusWorkOrder", new { id_work_order = id, id_estatus_order = 2 });
        // Uploaded as multipart under the form field "files", and the stored files_patient is
        // expected to hold the file name.
        var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2 }), "files", "id.png" } };
        Assert.True((await client.PutAsync($"api/WorkOrder/{id}", form)).IsSuccessStatusCode);

        var detail = await Get($"DetailWorkOrder/{id}");
        Assert.Equal(("fasting", 2, 1), (detail.S("comments"), detail.I("id_estatus_order"), detail.P("doctors").GetArrayLength()));
        using var db = api.Context();
        // Two log rows are expected after these steps.
        Assert.Equal(("id.png", 2), (db.WorkOrder.Single().files_patient, db.WorkOrderLogs.Count()));
    }

    [Fact]
    public async Task Specimens_are_checked_on_the_work_sheet_and_stickers_are_reprinted()
    {
        await Setup();
        // The first order holds glucose and the profile's urea, and the second holds glucose
        // alone.
        var id = await Create(1, new { id_exam = 1 }, new { id_profile = 7 });
        await Create(1, new { id_exam = 1 });
        var day = new { date = Today, id_branch = 1, sections = new[] { new { id_section = 5 } } };
        // Only glucose belongs to section 5, so the first check row is the first order's glucose.
        var checks = await Post("GetExamsCheckSpecimen", day);
        await Post("CheckSpecimenFromWorkOrder", new { id_work_order_exam = checks[0].I("id_work_order_exam"), check_specimen = true });
        // The range covers all three exams of both orders, and only the checked one is true.
        Assert.Equal("True,False,False", Column(await Post("GetWorkOrdersFromRangeNim2", new { nim_start = "0", nim_end = "9" }), "check_specimen"));
        Assert.Equal($"{id}", Column(await Post($"ListPending/{Today},{Today},1,1?specimen=true"), "id_work_order"));
        Assert.Equal(1, Pages(await Bytes("POST", "DownloadSheetWorkDay", day)));

        // Reprinting with profile 7 in the body gives one sticker page, while an empty body gives
        // two, one per exam of the order.
        var file = await Text($"RePrint/{id}/4", new[] { new { id_profile = 7 } });
        Assert.Equal(1, Pages(await Bytes("GET", $"GetStickers/{file}")));
        Assert.Equal(2, Pages(await Bytes("GET", $"GetStickers/{await Text($"RePrint/{id}/4")}")));
        // Printer point 5 was not seeded.
        Assert.Equal(NotFound, await Code("POST", $"RePrint/{id}/5", new object[0]));
        using var db = api.Context();
        // Two printer tasks for the two reprints, and 1 + 2 printed sticker rows.
        Assert.Equal((2, 3), (db.PrinterTask.Count(), db.PrintedStickerExam.Count()));
    }

    [Fact]
    public async Task Urgent_critical_unvalidated_invoicing_dashboards_and_pending_pages()
    {
        await Setup();
        // 100 + 40 on rate 1 is paid in full with 140, while b's urea on rate 2 stays 60 unpaid.
        var a = (await Post("Create", Order(1, 140, new { id_exam = 1 }, new { id_exam = 2 }))).I("id_work_order");
        var b = await Create(2, new { id_exam = 2, is_urgent = true });
        // Results are added for exam rows 1 and 2, both exams of order a, and both are validated.
        // Glucose's 500 is above the 40 to 400 range, while urea's 90 is inside it.
        await Seed(new WorkOrderExamResult { id_work_order_exam = 1, id_work_order_exam_result = 1 }, new WorkOrderExamResult { id_work_order_exam = 2, id_work_order_exam_result = 2 },
            new WorkOrderExamAnalyte { id_work_order_exam_result = 1, date_validation = DateTime.Now, id_analyte_number_alert = 3, number = 500 },
            new WorkOrderExamAnalyte { id_work_order_exam_result = 2, date_validation = DateTime.Now, id_analyte_number_alert = 3, number = 90 }, new AnalyteNumberAlert { id_analyte_number_alert = 3, min = 40, max = 400 }, new PbiReports { name = "sales" });
        var summary = await Get($"DetailUrgentCriticTest/{Days}?id_branch=1");
        Assert.Equal((2, 1, 1), (summary.I("work_orders"), summary.I("urgent_tests"), summary.I("critic_tests")));
        // Only result row 1 is out of range, so it is the only critical one.
        Assert.Equal("[1]", (await Get($"ChartWorkOrderUrgenCritic/{Days}")).P("critic").GetRawText());

        // Only b still has unvalidated exams.
        Assert.Equal($"{b}", Column(await Get($"ListNimNotValidation?{Period}"), "id_work_order"));
        Assert.Equal(1, Pages(await Bytes("GET", $"DownloadReportNimNotValidation/true/false?{Period}")));
        using (var book = new XLWorkbook(new MemoryStream(await Bytes("GET", $"DownloadReportNimNotValidation/false/true?{Period}"))))
            Assert.Equal(1, book.Worksheet(1).Cell(2, 4).GetValue<int>());
        // With neither download flag set, the route is expected to conflict.
        Assert.Equal(Conflict, await Code("GET", "DownloadReportNimNotValidation/false/false"));
        var page = await Get("GetListPending?page=1&page_size=5&id_branch=1");
        // Only b still has a balance, so it is the single pending row.
        Assert.Equal((1, b), (page.I("total"), page.P("data")[0].I("id_work_order")));

        Assert.Equal($"{a}", Column(await Get("GetInfoWorkOrderInvoice/1"), "id_work_order"));
        Assert.Equal($"{a}", Column(await Get($"GetInfoWorkOrderInvoiceCompany/1?id_exam=2&date_ini={Today}"), "id_work_order"));
        var board = await Get($"DetailDashboard0?{Period}&is_pending=1");
        // The 60 pending is b's unpaid urea.
        Assert.Equal((1, 60m), (board.I("work_orders"), board.D("pending")));
        Assert.Equal("sales", Column(await Get("DetailPbi")));
        Assert.Equal(1, (await Get("ListUser")).GetArrayLength());
    }

    [Fact]
    public async Task Samples_go_through_consent_questionnaire_and_sign_off()
    {
        await Setup();
        var order = await Make(1, new { id_exam = 1 }, new { id_profile = 7 });
        // A second order for the same patient gives a nim that has not yet been through consent.
        var (id, nim, other) = (order.I("id_work_order"), order.S("nim"), (await Make(1, new { id_exam = 1 })).S("nim"));
        await Post("/Sample/Create", new { nim });
        await Post("/Sample/Create", new { nim = other });
        // A sample can be created only once per nim.
        Assert.Equal(Conflict, await Code("POST", "/Sample/Create", new { nim }));
        // Marking exams taken on the second nim conflicts, since it has had no consent step.
        Assert.Equal(Conflict, await Code("POST", "/Sample/UpdateESample", new { nim = other }));

        await Post("/Sample/UpdateCiSample", new { nim, answers = "Fasting: yes\nDrugs: no", consent = true });
        await Post("/Sample/UpdateTmSample", new { nim, answers = "Medication: none" });
        await Post("/Sample/SampleUpdateData", new { nim, comments = "left arm" });
        var exams = await Get($"/Sample/DetailSample/{nim}");
        await Post("/Sample/UpdateESample", new { nim, id_work_order_exams = new[] { exams[0].I("id_work_order_exam") } });
        // Only the first exam returned by DetailSample was marked taken.
        Assert.Equal("True,False", Column(await Get($"/Sample/DetailSample/{nim}"), "taken"));
        Assert.Equal(1, Pages(await Bytes("GET", $"/Sample/DownloadCi/{nim}")));
        var ci = (await Get($"/Sample/ListPatientCISample?nim={nim}&date_ini={Today}"))[0];
        // Status 4 is the value expected after consent, questionnaire, data and taking have all
        // been recorded.
        Assert.Equal((true, 4, "Ana Diaz", "left arm"), (ci.P("consent").GetBoolean(), ci.I("status"), ci.S("name_patient"), ci.S("comments")));
        // The first route is expected to list the profile's urea, and the second the standalone
        // glucose.
        Assert.Equal(("Urea", "Glucose"), (Column(await Get($"/Sample/DetailSendSample1/{id}")), Column(await Get($"/Sample/DetailSendSample2/{id}"))));
        await Get($"/Sample/CancelSample/{nim}");
        // After cancelling, the sample's detail is gone.
        Assert.Equal(NotFound, await Code("GET", $"/Sample/DetailSample/{nim}"));
    }

    [Fact]
    public async Task Samplings_group_items_and_are_given_to_exams_and_profiles()
    {
        await Setup();
        await Seed(new SamplingItem { name = "red tube" }, new SamplingItem { name = "swab" });
        Assert.Equal("red tube,swab", Column(await Get("/Sampling/ListSamplingItems")));
        await Post("/Sampling/Create", new { name = "blood", items = new[] { new { id_sampling_items = 1 } } });
        await Post("/Sampling/Create", new { name = "swab kit", items = new[] { new { id_sampling_items = 2 } } });
        // Sampling names must be unique.
        Assert.Equal(Conflict, await Code("POST", "/Sampling/Create", new { name = "blood" }));
        var list = await Get("/Sampling/ListSamplings");
        // The listing is ordered by name, so list[1] is the swab kit with its single swab item.
        Assert.Equal(("blood,swab kit", "swab"), (Column(list), Column(list[1].P("items"))));

        await Post("/Sampling/SaveSamplingFromExam", new { id_exam = 2, id_sampling = list[0].I("id_sampling") });
        Assert.Equal("red tube", Column((await Get("/Sampling/GetSamplingFromExam/2")).P("items")));
        // Profile 7 holds urea, so it takes urea's blood sampling.
        Assert.Equal("blood", Column(await Get("/Sampling/GetSamplingFromProfile/7")));
    }

    [Fact]
    public async Task Tracking_client_checks_accepts_and_refuses_specimens()
    {
        await Setup();
        await Seed(new ReturnReason { id_return_reason = 1, name = "hemolyzed" });
        var order = await Make(1, new { id_exam = 1 }, new { id_profile = 7 });
        var (id, nim) = (order.I("id_work_order"), order.S("nim"));
        var micro = (await Post("CreteMicro", Order(1, 0, new { id_exam = 1 }))).ToString();
        var exams = (await Post("/Sass/GetDataFromNim", new { nim })).P("exams");
        // Glucose was ordered alone, so its profile column is empty, while urea comes from the
        // Basic profile.
        Assert.Equal(("Glucose,Urea", ",Basic"), (Column(exams), Column(exams, "profile")));
        var (glucose, urea) = (exams[0].I("id_work_order_exam"), exams[1].I("id_work_order_exam"));

        Assert.Equal("1 checked, 0 unchecked", await Text("/Sass/CheckSpecimenFlebotomia", new[] { new { id_work_order_exam = glucose, check_specimen = true } }));
        // Urea has not had its specimen checked, and accepting it is expected to conflict.
        Assert.Equal(Conflict, await Code("POST", "/Sass/AcceptTracking", new[] { new { id_work_order_exam = urea, is_accepted = true } }));
        Assert.Equal(Conflict, await Code("POST", "/Sass/RefusedSample", new[] { new { id_work_order_exam = glucose, is_accepted = false } }));
        Assert.Equal("1 accepted, 0 refused", await Text("/Sass/AcceptTracking", new[] { new { id_work_order_exam = glucose, is_accepted = true } }));
        // Once glucose is accepted, only urea is still waiting.
        Assert.Equal("Urea", Column((await Post("/Sass/GetDataNim", new { nim })).P("exams")));
        Assert.Equal("True,True", Column((await Post("/Sass/PatientSendSample", new { nim })).P("exams"), "check_specimen"));
        // Urea is exam 2 and is refused with the seeded hemolyzed reason.
        Assert.Equal("1 refused", await Text("/Sass/RefusedSample2", new[] { new { nim, id_exam = 2, id_return_reason = 1 } }));
        Assert.Equal(",hemolyzed", Column(await Get($"/Sample/DetailtrackingReception/{id}"), "return_reason"));

        await Post("/Sass/CreateRefusedGlobal", new[] { new { id_work_order = id, id_return_reason = 1, comments = "broken box" } });
        // The global refusal marks both exams of the order as not accepted.
        Assert.Equal("False,False", Column(await Get($"/Sass/ListProfileAndExamsSample/{id}"), "is_accepted"));
        // The regular order's nim is not a micro order, so it is refused. The micro order's nim is
        // received.
        Assert.Equal(Conflict, await Code("POST", "/Sass/MicSample", new[] { new { nim, id_exam = 1 } }));
        Assert.Equal("1 received", await Text("/Sass/MicSample", new[] { new { nim = micro, id_exam = 1 } }));
        // No consent was recorded for this nim.
        Assert.False((await Post("/Sass/GetDataFromPatient", new { nim })).P("consent").GetBoolean());
    }
}

/// <summary>
/// Short accessors used by the tests to read JSON replies. Each one throws if the property is
/// missing or has the wrong kind.
/// </summary>
file static class Json
{
    public static JsonElement P(this JsonElement e, string name) => e.GetProperty(name);
    public static int I(this JsonElement e, string name) => e.GetProperty(name).GetInt32();
    public static decimal D(this JsonElement e, string name) => e.GetProperty(name).GetDecimal();
    /// <summary>
    /// ToString gives a string's value without quotes and other kinds as their JSON text, so
    /// numbers can be compared as text too.
    /// </summary>
    public static string S(this JsonElement e, string name) => e.GetProperty(name).ToString();
}
