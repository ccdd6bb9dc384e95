using System.Net;
using System.Net.Http.Json;
using ClosedXML.Excel;
using Kernel.Entities.Configuration;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class WorkOrdersTests
{
    private static readonly string Today = $"{DateTime.Now:yyyy-MM-dd}";

    /// <summary>Patients 1 and 2 of companies 1 (default rate: exams 1 and 2 at 100 and 40, profile 7 of exam 2 at 250) and 2 (rate 2: exam 2 at 60);
    /// exam 3 without a price, a doctor and a printer point.</summary>
    private static async Task<(KernelApi api, HttpClient client)> Setup()
    {
        var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using var db = api.Context();
        db.AddRange(new Patient { name = "Ana", paternal_surname = "Diaz", birthday = new DateTime(1990, 1, 1) }, new Patient { name = "Luis", paternal_surname = "Mora", birthday = new DateTime(1980, 1, 1) },
            new Section { id_section = 5, name = "Chemistry" }, new Exam { id_exam = 1, name = "Glucose", id_section = 5 }, new Exam { id_exam = 2, name = "Urea" }, new Exam { id_exam = 3, name = "Lipids" },
            new Rate { id_rate = 1, is_default = true }, new Rate { id_rate = 2 }, new Company { id_company = 1 }, new Company { id_company = 2, id_rate = 2 },
            new Price { id_rate = 1, id_exam = 1, price = 100 }, new Price { id_rate = 1, id_exam = 2, price = 40 }, new Price { id_rate = 2, id_exam = 2, price = 60 },
            new Price { id_rate = 1, id_profile = 7, price = 250 }, new Profile { id_profile = 7, name = "Basic" }, new ProfileExam { id_profile = 7, id_exam = 2 }, new Doctor { id_doctor = 9, name = "Dr. Ruiz" }, new PrinterPoint { id_printer_point = 4, name = "reception", username = "p4" });
        await db.SaveChangesAsync();
        return (api, client);
    }

    private static object Order(int patient, object[] tests, decimal paid = 0) =>
        new { id_patient = patient, id_company = patient, id_branch = 1, id_commercial_line = 1, tests, id_doctors = new[] { 9 }, payments = new[] { new { id_pay_method = 1, amount = paid } } };

    private static async Task<byte[]> Bytes(HttpClient client, string method, string url, object body = null)
    {
        var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : JsonContent.Create(body) });
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return await response.Content.ReadAsByteArrayAsync();
    }

    private static async Task<string> Text(HttpClient client, string url, object body) => System.Text.Encoding.UTF8.GetString(await Bytes(client, "POST", url, body));

    private static int PdfPages(byte[] pdf) => PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.ReadOnly).PageCount;

    [Fact]
    public async Task Orders_take_the_number_of_the_day_are_priced_found_and_detailed()
    {
        var (api, client) = await Setup();
        using var _ = api;
        Assert.Equal(1, (await Send(client, "GET", "api/WorkOrderDay/MakeNumberWorkOrder/1")).GetInt32());
        var a = await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1, discount = 10 }, new { id_profile = 7 } }, 50));
        var b = await Send(client, "POST", "api/WorkOrder/Create", Order(2, new object[] { new { id_exam = 2, is_urgent = true } }));
        Assert.Equal($"{DateTime.Now:yyMMdd}0010001", a.GetProperty("nim").GetString());
        Assert.EndsWith("0002", b.GetProperty("nim").GetString());
        Assert.Equal(3, (await Send(client, "GET", "api/WorkOrderDay/MakeNumberWorkOrder/1")).GetInt32());
        Assert.Equal(340m, a.GetProperty("total").GetDecimal());
        Assert.Equal(290m, a.GetProperty("balance").GetDecimal());
        var id = a.GetProperty("id_work_order").GetInt32();

        var detail = await Send(client, "GET", $"api/WorkOrder/DetailWorkOrder/{id}");
        Assert.Equal("Ana Diaz", detail.GetProperty("name_patient").GetString());
        Assert.Equal("250,100,0", Column(detail.GetProperty("tests"), "price").Replace(".0", ""));
        Assert.Equal("Dr. Ruiz", Column(detail.GetProperty("doctors")));
        Assert.Equal("Chemistry", Column(await Send(client, "GET", $"api/WorkOrder/LisDetailWorkOrderTest/{id}"), "section").Trim(','));
        Assert.Equal(3, (await Send(client, "GET", $"api/WorkOrder/GetExambyWorkOrder/{id}")).GetArrayLength());
        Assert.Equal(10, (await Send(client, "GET", $"api/WorkOrder/GetWorkOrdersDiscounts/{Today}/{Today}/1/0")).EnumerateArray().Single().GetProperty("amount").GetDecimal());

        Assert.Equal(2, (await Send(client, "GET", $"api/WorkOrder/SearchWorkOrderFromNim/{DateTime.Now:yyMMdd}")).GetArrayLength());
        Assert.Equal("Luis Mora", Column(await Send(client, "GET", "api/WorkOrder/SearchWorkOrderFromPatient/2"), "name_patient"));
        Assert.Equal(id, (await Send(client, "POST", "api/WorkOrder/GetInformationWorkOrder", new { nim = a.GetProperty("nim").GetString() })).GetProperty("id_work_order").GetInt32());
        Assert.Equal(id.ToString(), Column(await Send(client, "POST", $"api/WorkOrder/ListWorkOrder/{Today},{Today},1", new[] { new { id_section = 5 } }), "id_work_order"));
        Assert.Equal(2, (await Send(client, "POST", "api/WorkOrder/GetWorkOrdersFromRangeNim", new { nim_start = "0", nim_end = "9" })).GetArrayLength());

        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 3 } })));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/WorkOrder/Create", Order(99, new object[] { new { id_exam = 1 } })));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/WorkOrder/Create", Order(1, new object[0])));
        Assert.Equal(HttpStatusCode.Forbidden, await Status(await api.SignedIn(admin: false), "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 } })));
    }

    [Fact]
    public async Task Orders_are_edited_settled_refunded_cancelled_and_deleted()
    {
        var (api, client) = await Setup();
        using var _ = api;
        var id = (await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 2 } }, 30))).GetProperty("id_work_order").GetInt32();
        var other = (await Send(client, "POST", "api/WorkOrder/CreteMicro", Order(2, new object[] { new { id_exam = 2 } }))).ToString();

        var edited = await Send(client, "PUT", "api/WorkOrder/UpdateWorkOrder", new { id_work_order = id, id_company = 2, id_commercial_line = 2, tests = new[] { new { id_exam = 2 } } });
        Assert.Equal(30m, edited.GetProperty("balance").GetDecimal());
        Assert.Equal(60m, (await Send(client, "GET", $"api/WorkOrder/DetailWorkOrderById/{id}/2")).GetProperty("tests")[0].GetProperty("price").GetDecimal());
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", "api/WorkOrder/UpdateWorkOrder", new { id_work_order = id, id_commercial_line = 2, tests = new object[0] }));

        Assert.Equal(30m, (await Send(client, "GET", "api/WorkOrder/DetailCredit/1")).EnumerateArray().Single(x => x.GetProperty("id_work_order").GetInt32() == id).GetProperty("balance").GetDecimal());
        await Send(client, "PUT", "api/WorkOrder/LiquidedWorkOrder", new { id_work_order = id, id_pay_method = 2 });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", "api/WorkOrder/LiquidedWorkOrder", new { id_work_order = id, id_pay_method = 2 }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", "api/WorkOrder/SaveDevolution", new { id_work_order = id, amount = 61 }));
        await Send(client, "PUT", "api/WorkOrder/SaveDevolution", new { id_work_order = id, amount = 10, reason = "late" });

        var cut = await Send(client, "GET", "api/WorkOrder/DetailAmount/1");
        Assert.Equal((2, 60m, 10m, 70m), (cut.GetProperty("work_orders").GetInt32(), cut.GetProperty("paid").GetDecimal(), cut.GetProperty("devolutions").GetDecimal(), cut.GetProperty("pending").GetDecimal()));
        Assert.Equal(60m, (await Send(client, "GET", "api/WorkOrder/DetailCashFlowGlobal")).GetProperty("paid").GetDecimal());
        Assert.Equal(10m, (await Send(client, "POST", "api/WorkOrder/DetailCash", new { date_from = Today, date_to = Today }))[0].GetProperty("devolutions").GetDecimal());
        var cash = await Send(client, "GET", $"api/WorkOrder/DetailCreditCash/1?date_from={Today}&date_to={Today}");
        Assert.Equal((50m, 70m), (cash.GetProperty("cash").GetDecimal(), cash.GetProperty("credit").GetDecimal()));
        Assert.Equal(2, (await Send(client, "GET", $"api/WorkOrder/ListGlobalCash/{Today}/{Today}"))[0].GetProperty("work_orders").GetInt32());

        await Send(client, "PUT", "api/WorkOrder/CancelWorkOrder", new { id_work_order = id, reason = "duplicate" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", "api/WorkOrder/CancelWorkOrder", new { id_work_order = id }));
        Assert.Equal(20, (await Send(client, "GET", $"api/WorkOrder/DetailWorkOrder/{id}")).GetProperty("id_estatus_order").GetInt32());
        await Send(client, "DELETE", $"api/WorkOrder/{id}");
        Assert.Equal(other, Column(await Send(client, "GET", "api/WorkOrder/List"), "nim"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/WorkOrder/DetailWorkOrder/{id}"));
    }

    [Fact]
    public async Task Doctors_comments_status_and_patient_files_are_kept()
    {
        var (api, client) = await Setup();
        using var _ = api;
        var id = (await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 } }))).GetProperty("id_work_order").GetInt32();
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", $"api/WorkOrder/SaveDoctor/{id}?id_doctor=9"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", $"api/WorkOrder/SaveDoctor/{id}?id_doctor=8"));
        var doctor = (await Send(client, "GET", $"api/WorkOrder/DetailWorkOrder/{id}")).GetProperty("doctors")[0].GetProperty("id_work_order_doctor").GetInt32();
        await Send(client, "DELETE", $"api/WorkOrder/DeleteDoctor/{doctor}");
        await Send(client, "POST", $"api/WorkOrder/SaveDoctor/{id}?id_doctor=9");
        await Send(client, "PUT", "api/WorkOrder/SaveGlobalCommentsWorkOrder", new { id_work_order = id, comments = "fasting" });
        await Send(client, "PUT", "api/WorkOrder/UpdateStatusWorkOrder", new { id_work_order = id, id_estatus_order = 2 });
        var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2 }), "files", "id.png" } };
        Assert.Equal(HttpStatusCode.OK, (await client.PutAsync($"api/WorkOrder/{id}", form)).StatusCode);

        var detail = await Send(client, "GET", $"api/WorkOrder/DetailWorkOrder/{id}");
        Assert.Equal(("fasting", 2, 1), (detail.GetProperty("comments").GetString(), detail.GetProperty("id_estatus_order").GetInt32(), detail.GetProperty("doctors").GetArrayLength()));
        using var db = api.Context();
        Assert.Equal("id.png", db.WorkOrder.Single().files_patient);
        Assert.Equal(2, db.WorkOrderLogs.Count());
    }

    [Fact]
    public async Task Specimens_are_checked_on_the_work_sheet_and_stickers_are_reprinted()
    {
        var (api, client) = await Setup();
        using var _ = api;
        var id = (await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 }, new { id_profile = 7 } }))).GetProperty("id_work_order").GetInt32();
        await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 } }));
        var day = new { date = Today, id_branch = 1, sections = new[] { new { id_section = 5 } } };
        var checks = await Send(client, "POST", "api/WorkOrder/GetExamsCheckSpecimen", day);
        Assert.Equal(2, checks.GetArrayLength());
        await Send(client, "POST", "api/WorkOrder/CheckSpecimenFromWorkOrder", new { id_work_order_exam = checks[0].GetProperty("id_work_order_exam").GetInt32(), check_specimen = true });
        Assert.Equal("True,False,False", Column(await Send(client, "POST", "api/WorkOrder/GetWorkOrdersFromRangeNim2", new { nim_start = "0", nim_end = "9" }), "check_specimen"));
        Assert.Single((await Send(client, "POST", $"api/WorkOrder/ListPending/{Today},{Today},1,1?specimen=true", new object[0])).EnumerateArray());
        Assert.Equal(1, PdfPages(await Bytes(client, "POST", "api/WorkOrder/DownloadSheetWorkDay", day)));

        var file = await Text(client, $"api/WorkOrder/RePrint/{id}/4", new[] { new { id_profile = 7 } });
        Assert.Equal(1, PdfPages(await Bytes(client, "GET", $"api/WorkOrder/GetStickers/{file}")));
        file = await Text(client, $"api/WorkOrder/RePrint/{id}/4", new object[0]);
        Assert.Equal(2, PdfPages(await Bytes(client, "GET", $"api/WorkOrder/GetStickers/{file}")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", $"api/WorkOrder/RePrint/{id}/5", new object[0]));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/WorkOrder/GetStickers/..%2Fx.pdf"));
        using var db = api.Context();
        Assert.Equal((2, 3), (db.PrinterTask.Count(), db.PrintedStickerExam.Count()));
    }

    [Fact]
    public async Task Urgent_critical_unvalidated_invoicing_dashboards_and_pending_pages()
    {
        var (api, client) = await Setup();
        using var _ = api;
        var a = (await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 }, new { id_exam = 2 } }, 140))).GetProperty("id_work_order").GetInt32();
        var b = (await Send(client, "POST", "api/WorkOrder/Create", Order(2, new object[] { new { id_exam = 2, is_urgent = true } }))).GetProperty("id_work_order").GetInt32();
        using (var db = api.Context())
        {
            foreach (var e in db.WorkOrderExam.Where(e => e.id_work_order == a).ToList())
                db.Add(new WorkOrderExamResult { id_work_order_exam = e.id_work_order_exam, id_exam = e.id_exam });
            await db.SaveChangesAsync();
            var results = db.WorkOrderExamResult.ToList();
            db.AddRange(new WorkOrderExamAnalyte { id_work_order_exam_result = results[0].id_work_order_exam_result, date_validation = DateTime.Now, id_analyte_number_alert = 3 },
                new WorkOrderExamAnalyte { id_work_order_exam_result = results[1].id_work_order_exam_result, date_validation = DateTime.Now });
            db.Add(new PbiReports { name = "sales", url = "http://localhost/sales" });
            await db.SaveChangesAsync();
        }
        var summary = await Send(client, "GET", $"api/WorkOrder/DetailUrgentCriticTest/{Today}/{Today}?id_branch=1");
        Assert.Equal((2, 1, 1), (summary.GetProperty("work_orders").GetInt32(), summary.GetProperty("urgent_tests").GetInt32(), summary.GetProperty("critic_tests").GetInt32()));
        Assert.Equal(2, (await Send(client, "GET", $"api/WorkOrder/ListDetailUrgentCriticTest/{Today}/{Today}")).GetArrayLength());
        Assert.Equal("[1]", (await Send(client, "GET", $"api/WorkOrder/ChartWorkOrderUrgenCritic/{Today}/{Today}")).GetProperty("critic").GetRawText());

        Assert.Equal(b.ToString(), Column(await Send(client, "GET", $"api/WorkOrder/ListNimNotValidation?date_from={Today}&date_to={Today}"), "id_work_order"));
        Assert.Equal(1, PdfPages(await Bytes(client, "GET", $"api/WorkOrder/DownloadReportNimNotValidation/true/false?date_from={Today}&date_to={Today}")));
        using (var book = new XLWorkbook(new MemoryStream(await Bytes(client, "GET", $"api/WorkOrder/DownloadReportNimNotValidation/false/true?date_from={Today}&date_to={Today}"))))
            Assert.Equal(1, book.Worksheet(1).Cell(2, 4).GetValue<int>());
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", "api/WorkOrder/DownloadReportNimNotValidation/false/false"));
        var page = await Send(client, "GET", "api/WorkOrder/GetListPending?page=1&page_size=5&id_branch=1");
        Assert.Equal((1, b), (page.GetProperty("total").GetInt32(), page.GetProperty("data")[0].GetProperty("id_work_order").GetInt32()));

        Assert.Equal($"{a}", Column(await Send(client, "GET", "api/WorkOrder/GetInfoWorkOrderInvoice/1"), "id_work_order"));
        Assert.Equal($"{a}", Column(await Send(client, "GET", $"api/WorkOrder/GetInfoWorkOrderInvoiceCompany/1?id_exam=2&date_ini={Today}&date_end={Today}"), "id_work_order"));
        var board = await Send(client, "GET", $"api/WorkOrder/DetailDashboard0?date_from={Today}&date_to={Today}&is_pending=1");
        Assert.Equal((1, 60m), (board.GetProperty("work_orders").GetInt32(), board.GetProperty("pending").GetDecimal()));
        Assert.Equal(2, (await Send(client, "GET", $"api/WorkOrder/DetailDashboardbyNim?nim={DateTime.Now:yyMMdd}")).GetProperty("work_orders").GetInt32());
        Assert.Equal("sales", Column(await Send(client, "GET", "api/WorkOrder/DetailPbi")));
        Assert.Equal(1, (await Send(client, "GET", "api/WorkOrder/ListUser")).GetArrayLength());
    }

    [Fact]
    public async Task Samples_go_through_consent_questionnaire_and_sign_off()
    {
        var (api, client) = await Setup();
        using var _ = api;
        var order = await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 }, new { id_profile = 7 } }));
        var (id, nim) = (order.GetProperty("id_work_order").GetInt32(), order.GetProperty("nim").GetString());
        var other = (await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 } }))).GetProperty("nim").GetString();
        await Send(client, "POST", "api/Sample/Create", new { nim });
        await Send(client, "POST", "api/Sample/Create", new { nim = other });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sample/Create", new { nim }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Sample/Create", new { nim = "x" }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sample/UpdateESample", new { nim = other, id_work_order_exams = new int[0] }));

        await Send(client, "POST", "api/Sample/UpdateCiSample", new { nim, answers = "Fasting: yes\nAllergies: none", consent = true });
        await Send(client, "POST", "api/Sample/UpdateTmSample", new { nim, answers = "Medication: none" });
        await Send(client, "POST", "api/Sample/SampleUpdateData", new { nim, comments = "left arm" });
        var exams = await Send(client, "GET", $"api/Sample/DetailSample/{nim}");
        await Send(client, "POST", "api/Sample/UpdateESample", new { nim, id_work_order_exams = new[] { exams[0].GetProperty("id_work_order_exam").GetInt32() } });
        Assert.Equal("True,False", Column(await Send(client, "GET", $"api/Sample/DetailSample/{nim}"), "taken"));
        Assert.Equal(1, PdfPages(await Bytes(client, "GET", $"api/Sample/DownloadCi/{nim}")));
        var ci = (await Send(client, "GET", $"api/Sample/ListPatientCISample?nim={nim}&date_ini={Today}"))[0];
        Assert.Equal((true, 4, "Ana Diaz", "left arm"), (ci.GetProperty("consent").GetBoolean(), ci.GetProperty("status").GetInt32(), ci.GetProperty("name_patient").GetString(), ci.GetProperty("comments").GetString()));
        Assert.Equal("Urea", Column(await Send(client, "GET", $"api/Sample/DetailSendSample1/{id}")));
        Assert.Equal("Glucose", Column(await Send(client, "GET", $"api/Sample/DetailSendSample2/{id}")));
        await Send(client, "GET", $"api/Sample/CancelSample/{nim}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Sample/DetailSample/{nim}"));
    }

    [Fact]
    public async Task Samplings_group_items_and_are_given_to_exams_and_profiles()
    {
        var (api, client) = await Setup();
        using var _ = api;
        using (var db = api.Context())
        {
            db.AddRange(new SamplingItem { name = "red tube" }, new SamplingItem { name = "swab" });
            await db.SaveChangesAsync();
        }
        Assert.Equal("red tube,swab", Column(await Send(client, "GET", "api/Sampling/ListSamplingItems")));
        await Send(client, "POST", "api/Sampling/Create", new { name = "blood", items = new[] { new { id_sampling_items = 1 } } });
        await Send(client, "POST", "api/Sampling/Create", new { name = "swab kit", items = new[] { new { id_sampling_items = 2 } } });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sampling/Create", new { name = "blood" }));
        var list = await Send(client, "GET", "api/Sampling/ListSamplings");
        Assert.Equal(("blood,swab kit", "swab"), (Column(list), Column(list[1].GetProperty("items"))));

        await Send(client, "POST", "api/Sampling/SaveSamplingFromExam", new { id_exam = 2, id_sampling = list[0].GetProperty("id_sampling").GetInt32() });
        Assert.Equal("red tube", Column((await Send(client, "GET", "api/Sampling/GetSamplingFromExam/2")).GetProperty("items")));
        Assert.Equal("blood", Column(await Send(client, "GET", "api/Sampling/GetSamplingFromProfile/7")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/Sampling/GetSamplingFromExam/1"));
    }

    [Fact]
    public async Task Tracking_client_checks_accepts_and_refuses_specimens()
    {
        var (api, client) = await Setup();
        using var _ = api;
        using (var db = api.Context())
        {
            db.Add(new ReturnReason { id_return_reason = 1, name = "hemolyzed" });
            await db.SaveChangesAsync();
        }
        var order = await Send(client, "POST", "api/WorkOrder/Create", Order(1, new object[] { new { id_exam = 1 }, new { id_profile = 7 } }));
        var (id, nim) = (order.GetProperty("id_work_order").GetInt32(), order.GetProperty("nim").GetString());
        var micro = (await Send(client, "POST", "api/WorkOrder/CreteMicro", Order(1, new object[] { new { id_exam = 1 } }))).ToString();
        var data = await Send(client, "POST", "api/Sass/GetDataFromNim", new { nim });
        Assert.Equal(("Glucose,Urea", ",Basic"), (Column(data.GetProperty("exams")), Column(data.GetProperty("exams"), "profile")));
        var (glucose, urea) = (data.GetProperty("exams")[0].GetProperty("id_work_order_exam").GetInt32(), data.GetProperty("exams")[1].GetProperty("id_work_order_exam").GetInt32());

        Assert.Equal("1 checked, 0 unchecked", await Text(client, "api/Sass/CheckSpecimenFlebotomia", new[] { new { id_work_order_exam = glucose, check_specimen = true } }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sass/AcceptTracking", new[] { new { id_work_order_exam = urea, is_accepted = true } }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sass/RefusedSample", new[] { new { id_work_order_exam = glucose, is_accepted = false } }));
        Assert.Equal("1 accepted, 0 refused", await Text(client, "api/Sass/AcceptTracking", new[] { new { id_work_order_exam = glucose, is_accepted = true } }));
        Assert.Equal("Urea", Column((await Send(client, "POST", "api/Sass/GetDataNim", new { nim })).GetProperty("exams")));
        Assert.Equal("True,True", Column((await Send(client, "POST", "api/Sass/PatientSendSample", new { nim })).GetProperty("exams"), "check_specimen"));
        Assert.Equal("1 refused", await Text(client, "api/Sass/RefusedSample2", new[] { new { nim, id_exam = 2, id_return_reason = 1 } }));
        Assert.Equal(",hemolyzed", Column(await Send(client, "GET", $"api/Sample/DetailtrackingReception/{id}"), "return_reason"));

        await Send(client, "POST", "api/Sass/CreateRefusedGlobal", new[] { new { id_work_order = id, id_return_reason = 1, comments = "broken box" } });
        Assert.Equal("False,False", Column(await Send(client, "GET", $"api/Sass/ListProfileAndExamsSample/{id}"), "is_accepted"));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Sass/MicSample", new[] { new { nim, id_exam = 1 } }));
        Assert.Equal("1 received", await Text(client, "api/Sass/MicSample", new[] { new { nim = micro, id_exam = 1 } }));
        Assert.False((await Send(client, "POST", "api/Sass/GetDataFromPatient", new { nim })).GetProperty("consent").GetBoolean());
        using var check = api.Context();
        Assert.Equal("broken box", check.CancellationsGlobales.Single().comments);
    }
}
