/*
 * Drives the kernel's printing, mail, notification, cash, quote and company-token endpoints end to
 * end through an in-process API, asserting on status codes and on the PDFs returned. Most tests
 * start from Seed, which writes two work orders and returns their ids with the branch, pay-method
 * and exam ids in a fixed order. PDFs are checked by page count through Pages, or by their drawn
 * text through Text, which maps glyph codes back to characters. Mail is caught by a local SMTP
 * sink process whose standard output is read one message at a time.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Kernel.Entities.Configuration;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class PrintingCashTests
{
    /// <summary>Two work orders of company MR1 at one branch: tests, payments and results (the second test's unvalidated).</summary>
    static async Task<int[]> Seed(KernelApi api)
    {
        using var db = api.Context();
        var branch = new Branch { name = "Centro", address = "Calle 1" };
        var company = new Company { code = "MR1", name = "Minera" };
        var methods = new[] { new PayMethod { name = "Efectivo" }, new PayMethod { name = "Tarjeta" } };
        var exams = new[] { new Exam { name = "Glucosa" }, new Exam { name = "Urea" } };
        var patients = new[] { new Patient { name = "Ana", paternal_surname = "Lopez", email = "ana@lab.mx" }, new Patient { name = "Luis" } };
        db.AddRange(branch, company, methods[0], methods[1], exams[0], exams[1], patients[0], patients[1]);
        // Each save comes before the rows that use the ids it generates; the analyte info is saved
        // on its own for the same reason.
        await db.SaveChangesAsync();
        var info = new InfoAnalyte { name = "Glucosa sérica" };
        db.Add(info);
        await db.SaveChangesAsync();
        var ids = new List<int>();
        for (var i = 0; i < 2; i++)
        {
            // Order i gets nim N00{i+1} and password pw{i+1}, so N001/pw1 belongs to the first
            // patient and N002/pw2 to the second.
            var order = new WorkOrder { nim = $"N00{i + 1}", password = $"pw{i + 1}", id_patient = patients[i].id_patient, id_branch = branch.id_branch, id_company = company.id_company, created_at = DateTime.Now };
            db.Add(order);
            await db.SaveChangesAsync();
            ids.Add(order.id_work_order);
            foreach (var exam in exams)
            {
                var woe = new WorkOrderExam { id_work_order = order.id_work_order, id_exam = exam.id_exam, price = 100 };
                db.Add(woe);
                var analyte = new Analyte { id_exam = exam.id_exam, id_info_analyte = info.id_info_analyte };
                db.Add(analyte);
                // Saving here fills in the work-order-exam id before the result row points at it.
                await db.SaveChangesAsync();
                var result = new WorkOrderExamResult { id_exam = exam.id_exam, id_work_order_exam = woe.id_work_order_exam };
                db.Add(result);
                await db.SaveChangesAsync();
                // Only the first exam's analyte gets a validation date; the second stays
                // unvalidated, which the result tests rely on.
                db.Add(new WorkOrderExamAnalyte { id_work_order_exam_result = result.id_work_order_exam_result, id_analyte = analyte.id_analyte, number = 95, date_validation = exam == exams[0] ? DateTime.Now : null });
            }
            // Order i is paid 150 with pay method i: the first order in cash, the second by card.
            db.Add(new WorkOrderPayments { id_work_order = order.id_work_order, id_pay_method = methods[i].id_pay_method, amount = 150, created_at = DateTime.Now });
        }
        await db.SaveChangesAsync();
        // Layout of the returned array: 0 and 1 are the order ids, 2 the branch, 3 and 4 the cash
        // and card methods, 5 and 6 the two exams. The tests index it by these positions.
        return ids.Concat(new[] { branch.id_branch, methods[0].id_pay_method, methods[1].id_pay_method, exams[0].id_exam, exams[1].id_exam }).ToArray();
    }

    static async Task<int> Pages(Task<HttpResponseMessage> call)
    {
        var response = await call;
        // The response body is the assert message, so a failed call shows the server's error
        // rather than a PDF parse failure.
        Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
        return Pages(await response.Content.ReadAsByteArrayAsync());
    }

    static int Pages(byte[] pdf) => PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import).PageCount;

    /// <summary>The lines a PdfSheet drew, its glyphs read back through the fonts' ToUnicode maps.</summary>
    static async Task<string> Text(Task<HttpResponseMessage> call)
    {
        // Every object that has a stream is taken without its filters and read as Latin1, which
        // maps each byte to one char so the hex codes and operators survive intact.
        var streams = PdfReader.Open(await (await call).Content.ReadAsStreamAsync(), PdfDocumentOpenMode.Import).Internals.GetAllObjects().OfType<PdfDictionary>()
            .Where(d => d.Stream != null).Select(d => Encoding.Latin1.GetString(d.Stream.UnfilteredValue)).ToList();
        // Entries shaped <code><code><unicode> in the fonts' ToUnicode maps give each glyph code
        // its character. DistinctBy keeps the first when several fonts list the same code, since
        // ToDictionary throws on duplicate keys.
        var glyphs = streams.SelectMany(s => Regex.Matches(s, @"<(\w{4})><\w{4}><(\w{4})>")).DistinctBy(m => m.Groups[1].Value).ToDictionary(m => m.Groups[1].Value, m => (char)Convert.ToInt32(m.Groups[2].Value, 16));
        // Each hex string drawn with Tj becomes one output line: whitespace is removed, the digits
        // are cut into four-digit glyph codes and each code is looked up. A code missing from the
        // map throws KeyNotFoundException.
        return string.Join("\n", streams.SelectMany(s => Regex.Matches(s, @"<([\dA-F\s]+)> Tj")).Select(m => string.Concat(Regex.Replace(m.Groups[1].Value, @"\s", "").Chunk(4).Select(c => glyphs[new string(c)]))));
    }

    [Fact]
    public async Task Ticket_and_stickers_of_a_work_order_are_pdfs_and_stickers_print_once()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var ids = await Seed(api);

        // A ticket is one page; stickers give one page per exam, so two for each seeded order.
        Assert.Equal(1, await Pages(client.PostAsync($"api/PrintTicket/PrintTicket/{ids[0]}", null)));
        Assert.Equal(2, await Pages(client.GetAsync($"api/PrintTicket/PrintStickers/{ids[0]}")));
        Assert.Equal(2, await Pages(client.GetAsync($"api/PrintTicket/PrintStickers/{ids[1]}")));
        // Stickers of the first order were already printed, so a second request is a conflict.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", $"api/PrintTicket/PrintStickers/{ids[0]}"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/PrintTicket/PrintTicket/999"));
        // Two orders with two exams each make one printed-sticker row per exam, four in all.
        Assert.Equal(4, api.Context().PrintedStickerExam.Count());

        using (var db = api.Context())
        {
            // A default rate prices the first exam at 120 and profile 7, which holds the second
            // exam, at 180.
            db.AddRange(new Rate { id_rate = 1, is_default = true }, new Price { id_rate = 1, id_exam = ids[5], price = 120 }, new Price { id_rate = 1, id_profile = 7, price = 180 }, new Profile { id_profile = 7, name = "Perfil" }, new ProfileExam { id_profile = 7, id_exam = ids[6] });
            await db.SaveChangesAsync();
        }
        // The new order takes the first exam with discount 10 and profile 7, and pays 100 with the
        // cash method.
        var order = (await Send(client, "POST", "api/WorkOrder/Create", new { id_patient = 1, id_branch = ids[2], id_commercial_line = 1, tests = new object[] { new { id_exam = ids[5], discount = 10 }, new { id_profile = 7 } },
            payments = new[] { new { id_pay_method = ids[3], amount = 100 } } })).GetProperty("id_work_order");
        // Traced: profile 180 plus glucose 120; the discount is 10% of 120 = 12, so the total is
        // 180 + 120 − 12 = 288. After 100 paid in cash the balance is 288 − 100 = 188. The name is
        // the first seeded patient's.
        Assert.Contains("Paciente: Ana Lopez\nPerfil  $180.00\nGlucosa  $120.00\nDescuento: $12.00\nTotal: $288.00\nEfectivo  $100.00\nSaldo: $188.00", await Text(client.PostAsync($"api/PrintTicket/PrintTicket/{order}", null)));
        // Stickers also carry the patient's full name.
        Assert.Contains("Ana Lopez", await Text(client.GetAsync($"api/PrintTicket/PrintStickers/{order}")));
    }

    [Fact]
    public async Task Results_are_read_downloaded_previewed_and_made_by_nim_and_password()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var ids = await Seed(api);

        // Only validated exams are returned, so the first exam appears and the unvalidated second
        // one does not.
        var results = await Send(client, "GET", "api/PrintResult/GetResultFromNimAndPassword/N001/pw1");
        Assert.Equal("Glucosa", Column(results.GetProperty("exams")));
        Assert.Equal("95", results.GetProperty("exams")[0].GetProperty("analytes")[0].GetProperty("result").GetString());
        // The right nim with the other order's password is forbidden.
        Assert.Equal(HttpStatusCode.Forbidden, await Status(client, "GET", "api/PrintResult/GetResultFromNimAndPassword/N001/pw2"));
        using (var db = api.Context())
        {
            var insulin = new Analyte { id_exam = ids[5], name = "Insulina" };
            db.Add(insulin);
            // The first analyte gets print order 1 and the new one gets none; the sheet below is
            // expected to list the new analyte first.
            db.Analytes.First().print_order = 1;
            await db.SaveChangesAsync();
            // Result row 1 is the first result Seed saved, the first order's first exam, so this
            // validated value joins that order's sheet.
            db.Add(new WorkOrderExamAnalyte { id_work_order_exam_result = 1, id_analyte = insulin.id_analyte, number = 7, date_validation = DateTime.Now });
            await db.SaveChangesAsync();
        }
        var sheet = await Send(client, "GET", "api/PrintResult/GetResultFromNimAndPassword/N001/pw1");
        Assert.Equal(("Ana Lopez", "Insulina,Glucosa sérica"), (sheet.GetProperty("patient").GetString(), Column(sheet.GetProperty("exams")[0].GetProperty("analytes"))));

        // The second order has a validated first exam, so its sheet downloads as one page;
        // is_printed travels in the query, not the body.
        Assert.Equal(1, await Pages(client.PostAsJsonAsync("api/PrintResult/DownloadSheetResults?is_printed=true", new { nim = "N002", password = "pw2", type = 0 })));
        Assert.Equal(1, await Pages(client.PostAsJsonAsync("api/PrintResult/DownloadSheetResultsByExam", new { nim = "N001", password = "pw1", lista_exames = new[] { ids[5] }, letter = true })));
        // The second test has no validated result: nothing to download, but a preview shows it.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/PrintResult/DownloadSheetResultsByExam", new { nim = "N001", password = "pw1", lista_exames = new[] { ids[6] } }));
        // Preview returns the PDF as base64 in the cadena field, even for the unvalidated exam.
        var preview = await Send(client, "POST", "api/PrintResult/Preview", new { nim = "N001", password = "pw1", lista_exames = new[] { ids[6] } });
        Assert.Equal(1, Pages(Convert.FromBase64String(preview.GetProperty("cadena").GetString())));

        // Both variants write a file under Storage/Results named by the nim, and the true variant
        // adds a -micro suffix; the asserts below read those files back.
        await Send(client, "GET", "api/PrintResult/CreateResultPdf/N002/false");
        await Send(client, "GET", "api/PrintResult/CreateResultPdf/N002/true?is_printed=true");
        Assert.Equal(1, Pages(File.ReadAllBytes(Path.Combine("Storage", "Results", "N002.pdf"))));
        Assert.Equal(1, Pages(File.ReadAllBytes(Path.Combine("Storage", "Results", "N002-micro.pdf"))));
        // An unknown nim is not found.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/PrintResult/CreateResultPdf/N404/false"));
    }

    [Fact]
    public async Task Results_and_quotes_are_mailed_with_their_pdf()
    {
        // A free port keeps the SMTP sink from clashing with other listeners.
        var port = ConsoleProgram.FreePort();
        // The aiosmtpd debugging server prints each received message on stdout, unbuffered through
        // -u, so it can be read as it arrives.
        using var sink = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3", $"-u -m aiosmtpd -n -l 127.0.0.1:{port}") { RedirectStandardOutput = true });
        try
        {
            // The kernel's mail port is pointed at the sink.
            using var api = new KernelApi(new() { ["Email:Port"] = $"{port}" });
            var client = await api.SignedIn(admin: true);
            var ids = await Seed(api);
            // Reads sink output up to the end marker, returning one message. Reads must match the
            // number of mails sent, or a read waits for output that never comes.
            async Task<string> Mail()
            {
                var text = new StringBuilder();
                string line;
                while (!(line = await sink.StandardOutput.ReadLineAsync()).Contains("END MESSAGE")) text.AppendLine(line);
                return text.ToString();
            }

            await Send(client, "POST", "api/PrintResult/SendResultForEmail", new { nim = "N001", doctor = "doc@lab.mx" });
            var mail = await Mail();
            // Result mail goes to the patient's stored email and to the doctor address in the
            // request.
            Assert.Contains("To: ana@lab.mx, doc@lab.mx", mail);
            // The text after the attachment header, up to the boundary, is decoded as base64 and
            // must be a one-page PDF.
            Assert.Equal(1, Pages(Convert.FromBase64String(mail.Split("Content-Disposition: attachment")[1].Split("----boundary")[0])));
            await Send(client, "POST", "api/PrintResult/SendResultForEmailByExam", new { nim = "N002", doctor = "doc@lab.mx", lista_exames = new[] { ids[5] } });
            // The second patient has no email, so only the doctor receives this one.
            Assert.Contains("To: doc@lab.mx", await Mail());
            // With neither a patient email nor a doctor address, the send is refused with
            // Conflict.
            Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/PrintResult/SendResultForEmail", new { nim = "N002" }));

            var quote = await Send(client, "POST", "api/Quoter", new { name = "Eva", email = "eva@lab.mx", tests = new[] { new { name = "Perfil", price = 80 } } });
            // With send_email set, the document endpoint answers with plain text instead of a PDF
            // and mails the quote to its address.
            Assert.Equal("Correo enviado", await (await client.PostAsJsonAsync("api/Quoter/CreateDocumentQuoter", new { id_quoter = quote.GetProperty("id_quoter").GetInt32(), send_email = true })).Content.ReadAsStringAsync());
            Assert.Contains("To: eva@lab.mx", await Mail());
        }
        finally { sink.Kill(); }
    }

    [Fact]
    public async Task Notifications_are_broadcast_through_the_hub_and_checked_by_each_user()
    {
        using var api = new KernelApi();
        // Two separate non-admin users show that read state is kept per user.
        var client = await api.SignedIn(admin: false);
        var other = await api.SignedIn(admin: false);
        var hub = new HubConnectionBuilder().WithUrl(new Uri(api.Server.BaseAddress, "hub/notification"), o =>
        {
            o.HttpMessageHandlerFactory = _ => api.Server.CreateHandler();
            // Long polling keeps every hub request on plain HTTP, which the in-memory handler can
            // serve.
            o.Transports = HttpTransportType.LongPolling;
        }).Build();
        var refreshed = new TaskCompletionSource<string>();
        // Each notification raises a message. TrySetResult keeps the first and ignores later ones,
        // where SetResult would throw.
        hub.On<string>("message", x => refreshed.TrySetResult(x));
        await hub.StartAsync();

        await Send(client, "GET", "api/Notification/CreateNotification?message=Corte&titleAlert=Caja");
        await Send(client, "GET", "api/Notification/CreateNotification?message=Reactivos&titleAlert=Stock");
        Assert.Equal("refresh", await refreshed.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        var mine = await Send(client, "GET", "api/Notification/GetNotifications");
        // Notifications come back newest first.
        Assert.Equal("Reactivos,Corte", Column(mine.GetProperty("notifications"), "message"));
        await Send(client, "POST", $"api/Notification/CheckNotification/{mine.GetProperty("notifications")[1].GetProperty("id_notification")}");
        // The same notification is checked twice, yet one stays unread below, so a repeated check
        // is not counted again.
        await Send(client, "POST", $"api/Notification/CheckNotification/{mine.GetProperty("notifications")[1].GetProperty("id_notification")}");

        Assert.Equal(1, (await Send(client, "GET", "api/Notification/GetNotifications")).GetProperty("unread").GetInt32());
        // The other user's notifications all stay unread.
        Assert.Equal(2, (await Send(other, "GET", "api/Notification/GetNotifications")).GetProperty("unread").GetInt32());
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Notification/CheckNotification/999"));
        // A client that has not signed in is refused.
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(api.CreateClient(), "GET", "api/Notification/GetNotifications"));
        await hub.DisposeAsync();
    }

    [Fact]
    public async Task Cash_opens_closes_and_prints_its_ticket_and_closing()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var ids = await Seed(api);
        var (branch, cash, card) = (ids[2], ids[3], ids[4]);

        // Opening with 500 returns the new cash-flow id; a second opening at the same branch is
        // then a conflict.
        var open = (await Send(client, "POST", "api/CashFlow/Create", new { id_branch = branch, amount = 500 })).GetInt32();
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/CashFlow/Create", new { id_branch = branch, amount = 100 }));
        // The closing declares 290, split as 140 cash and 150 card; the seeded orders paid 150
        // each, one by each method.
        var close = (await Send(client, "POST", "api/CashFlow/Create", new
        { id_branch = branch, is_closing = true, amount = 290, payments = new[] { new { id_pay_method = cash, amount = 140 }, new { id_pay_method = card, amount = 150 } } })).GetInt32();
        // A second closing at the branch is a conflict too.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/CashFlow/Create", new { id_branch = branch, is_closing = true }));
        Assert.True((await Send(client, "POST", "api/CashFlow/CreateGlobal", new { id_branch = branch, amount = 200, comment = "Depósito" })).GetInt32() > 0);

        // The closing is linked to both seeded work orders.
        Assert.Equal(2, api.Context().CashFlowWorkOrders.Count(x => x.id_cash_flow == close));
        Assert.Equal(1, await Pages(client.GetAsync($"api/CashFlow/PrintTicket/{open}")));
        Assert.Equal(1, await Pages(client.GetAsync($"api/CashFlow/PrintTicket/{close}")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/CashFlow/PrintTicket/999"));
        // The closing report over today's date range is one page.
        Assert.Equal(1, await Pages(client.PostAsJsonAsync("api/CashFlow/PrintCashClosing", new { id_branch = branch, date_ini = DateTime.Today, date_end = DateTime.Today })));
    }

    [Fact]
    public async Task Quotes_are_made_changed_searched_reported_printed_and_deleted()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var ids = await Seed(api);
        var (branch, glucose, urea) = (ids[2], ids[5], ids[6]);

        // The first quote has the two exams at 100 and 60; the second holds only the second exam
        // at 60.
        var first = await Send(client, "POST", "api/Quoter", new { name = "Eva", id_branch = branch, id_commercial_line = 1, tests = new[] { new { id_exam = glucose, price = 100 }, new { id_exam = urea, price = 60 } } });
        await Send(client, "POST", "api/Quoter", new { name = "Raúl", id_branch = branch, id_commercial_line = 1, tests = new[] { new { id_exam = urea, price = 60 } } });
        var id = first.GetProperty("id_quoter").GetInt32();
        // The update renames the first quote and adds a free-text test at 40, which lists after
        // its existing exams.
        await Send(client, "PUT", "api/Quoter/Update", new { id_quoter = id, name = "Eva Paz", tests = new[] { new { name = "Perfil", price = 40 } } });
        // Index 1 is the first quote, so the list runs newest first.
        var tests = (await Send(client, "GET", "api/Quoter/List"))[1].GetProperty("tests");
        Assert.Equal("Glucosa,Urea,Perfil", Column(tests));
        // Removing index 1, the second exam's line, leaves 100 + 40 = 140.
        await Send(client, "DELETE", $"api/Quoter/DeleteQuoterTest/{tests[1].GetProperty("id_quoter_test")}");

        var found = await Send(client, "GET", $"api/Quoter/FilterQuoter/{branch}/1?code_or_name=paz&date={DateTime.Today:yyyy-MM-dd}");
        Assert.Equal(("Eva Paz", 140m), (found[0].GetProperty("name").GetString(), found[0].GetProperty("total").GetDecimal()));
        // The quote code, branch, commercial line and two zeros share one comma-separated path
        // segment. A different commercial line finds nothing.
        var order = await Send(client, "GET", $"api/Quoter/GetTestByWorkOrder/{first.GetProperty("code")},{branch},1,0,0");
        Assert.Equal("Glucosa,Perfil", Column(order.GetProperty("tests")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Quoter/GetTestByWorkOrder/{first.GetProperty("code")},{branch},2,0,0"));
        var report = await Send(client, "GET", $"api/Quoter/ReportQuoter/{DateTime.Today:yyyy-MM-dd}/{DateTime.Today:yyyy-MM-dd}");
        // Today's report: two quotes, 140 + 60 = 200.
        Assert.Equal((2, 200m), (report.GetProperty("count").GetInt32(), report.GetProperty("total").GetDecimal()));
        // Dates that do not parse give Conflict.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", "api/Quoter/ReportQuoter/ayer/hoy"));
        Assert.Equal(1, await Pages(client.PostAsJsonAsync("api/Quoter/CreateDocumentQuoter", new { id_quoter = id })));
        // The first quote has no email, so asking to mail it is a conflict.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Quoter/CreateDocumentQuoter", new { id_quoter = id, send_email = true }));

        await Send(client, "DELETE", $"api/Quoter/{id}");
        // After the deletion only the second quote is listed, and deleting it again is not found.
        Assert.Equal("Raúl", Column(await Send(client, "GET", "api/Quoter/List")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Quoter/{id}"));
    }

    [Fact]
    public async Task MineRio_reads_a_companys_patients_orders_and_results_with_its_token()
    {
        using var api = new KernelApi();
        // This client stays anonymous; only the token query parameter admits its calls.
        var client = api.CreateClient();
        await api.SignedIn(admin: true);
        await Seed(api);

        // A wrong token, or no token at all, is unauthorized.
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "GET", "api/MineRio/GetPatientCompany/MR1?token=wrong"));
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "POST", "api/MineRio/DownloadLaboratoryPDF", new { nim = "N001", password = "pw1" }));
        // With the accepted token, the patients of company MR1 come back in seeding order.
        var patients = await Send(client, "GET", "api/MineRio/GetPatientCompany/MR1?token=change-me");
        Assert.Equal("Ana,Luis", Column(patients));
        // The second patient's id and the company code share one path segment. Its order lists
        // nim, password and both exam names, the unvalidated one included.
        var orders = await Send(client, "GET", $"api/MineRio/GetPatientExams/{patients[1].GetProperty("id_patient")},MR1?token=change-me");
        Assert.Equal(("N002", "pw2", "Glucosa,Urea"), (orders[0].GetProperty("nim").GetString(), orders[0].GetProperty("password").GetString(), string.Join(",", orders[0].GetProperty("exams").EnumerateArray())));
        Assert.Equal(1, await Pages(client.PostAsJsonAsync("api/MineRio/DownloadLaboratoryPDF?token=change-me", new { nim = "N002", password = "pw2" })));
        // An unknown company code is not found.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/MineRio/GetPatientCompany/XX?token=change-me"));
    }
}
