/*
 * Runs end-to-end tests against the invoicing, CFDI catalogue, series and folio, report, metadata
 * and ID-card OCR endpoints, each on a new KernelApi host. Helper processes are wrapped in
 * StandIn, which blocks until the process's port accepts a TCP connection and kills its whole
 * process tree on dispose. Sink starts an aiosmtpd server, and Mail reads the messages it prints.
 * Invoicing seeds three January work orders and series A, which the invoicing and report tests
 * build on. Responses are compared as joined strings through Get, Items and Column, so the
 * expected values keep the exact JSON text the server writes, such as 150.0 against 24.00.
 */
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.Net.Sockets;
using System.Net.Http.Json;
using System.Text.Json;
using System.Xml.Linq;
using Kernel.Entities.Configuration;
using Kernel.Entities.Configuration.CfdiCatalogs;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;
using static System.Net.HttpStatusCode;

namespace Kernel.Tests;

public class InvoicesReportsTests
{
    /// <summary>A server, once it listens, until disposed.</summary>
    class StandIn : IDisposable
    {
        public readonly Process Process;
        public StandIn(Process process, int port)
        {
            Process = process;
            SpinWait.SpinUntil(() => { try { new TcpClient("127.0.0.1", port).Dispose(); return true; } catch { return false; } }, 60_000);
        }
        /// <summary>
        /// Kill(true) ends the process and every process it started.
        /// </summary>
        public void Dispose() => Process.Kill(true);
    }

    /// <summary>
    /// Starts the program in the given folder with the arguments through ConsoleProgram.Start. It
    /// then blocks until the program accepts connections on the port; the tests also pass that port
    /// to the program as an argument.
    /// </summary>
    static StandIn Program(string folder, int port, params string[] args) => new(new ConsoleProgram().Start(folder, args), port);

    /// <summary>
    /// Reads each named property and joins their JSON text with "|". A number keeps the exact text
    /// the server wrote and a string comes out unquoted, so {subtotal: 150.0, tax: 24.00} read for
    /// both names gives "150.0|24.00". A missing name makes GetProperty throw KeyNotFoundException.
    /// </summary>
    static string Get(JsonElement e, params string[] names) => string.Join("|", names.Select(n => e.GetProperty(n).ToString()));

    /// <summary>
    /// Joins the elements of the named array with commas; ["Cholesterol","Glucose"] gives
    /// "Cholesterol,Glucose" and [3,2] gives "3,2".
    /// </summary>
    static string Items(JsonElement e, string name) => string.Join(",", e.GetProperty(name).EnumerateArray());

    static StandIn Sink(int port) => new(Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-u -m aiosmtpd -n -l 127.0.0.1:{port}") { RedirectStandardOutput = true }), port);

    /// <summary>Waits for a mail holding the text (lines broken by = joined).</summary>
    static async Task Mail(StandIn sink, string text)
    {
        // Appends each output line with any trailing '=' removed and no line break, so a line
        // wrapped with a quoted-printable soft break, such as "Total 17=" then "4.00", matches as
        // "Total 174.00". Each line must arrive within a minute, or WaitAsync throws
        // TimeoutException and the test fails.
        var mail = "";
        while (!mail.Contains(text)) mail += (await sink.Process.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromMinutes(1))).TrimEnd('=');
    }

    /// <summary>
    /// Parses the bytes with PdfSharpCore in import mode, which throws on anything that is not a
    /// PDF, and requires at least one page.
    /// </summary>
    static void Opens(byte[] pdf) => Assert.True(PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import).PageCount > 0);

    /// <summary>
    /// The response's "cadena" property holds the PDF as Base64 text.
    /// </summary>
    static void Opens(JsonElement file) => Opens(Convert.FromBase64String(Get(file, "cadena")));

    /// <summary>
    /// Every seeded date falls in January 2026, inside the 2026-01-01 to 2026-01-31 ranges the
    /// queries use.
    /// </summary>
    static DateTime Day(int day) => new(2026, 1, day);

    /// <summary>
    /// The nim is "N" followed by the id, so order 2 is N2; every order belongs to branch 1.
    /// </summary>
    static WorkOrder Order(int id, int patient, int? company, int day) =>
        new() { id_work_order = id, nim = $"N{id}", id_patient = patient, id_branch = 1, id_company = company, created_at = Day(day) };

    /// <summary>
    /// price is the line's price before any WorkOrderDiscount.
    /// </summary>
    static WorkOrderExam Test(int order, int exam, decimal price) => new() { id_work_order = order, id_exam = exam, price = price };

    /// <summary>Series A; N1 (Ana's: 100 + 50, paid cash), N2 (company 1's: 100 less 10), N3 (its: 50 + profile 200 less 20).</summary>
    static async Task<(KernelApi api, HttpClient client)> Invoicing(Dictionary<string, string> settings)
    {
        var api = new KernelApi(settings);
        var client = await api.SignedIn(admin: true);
        using (var c = api.Context())
        {
            // The two discounts point at rows by identity. With rows numbered in the order added,
            // exam row 3 is N2's Glucose and profile row 1 is N3's Lipids, which gives N2 100 − 10
            // = 90 and N3 50 + 200 − 20 = 230 before tax. The payment gives N1 pay method 1, and
            // periodicity 04 with month 01 are the codes GetDetailWorkOrderGeneralPub is later
            // asked for.
            c.AddRange(new Branch { id_branch = 1, cp = 6000 }, new Exam { id_exam = 1, name = "Glucose" }, new Exam { id_exam = 2, name = "Cholesterol" },
                new Company { id_company = 1, email = "co@lab.test" }, new Patient { id_patient = 1, name = "Ana" }, new Patient { id_patient = 2, name = "Luis" },
                Order(1, 1, null, 5), Order(2, 2, 1, 6), Order(3, 2, 1, 7),
                Test(1, 1, 100), Test(1, 2, 50), Test(2, 1, 100), Test(3, 2, 50),
                new WorkOrderProfile { id_work_order = 3, id_profile = 7, price = 200 }, new Profile { id_profile = 7, name = "Lipids" }, new PayMethod { id_pay_method = 1, name = "Cash" }, new WorkOrderPayments { id_work_order = 1, id_pay_method = 1 },
                new WorkOrderDiscount { id_work_order = 2, id_work_order_exam = 3, amount = 10 }, new WorkOrderDiscount { id_work_order = 3, id_work_order_profile = 1, amount = 20 },
                new TypeDocument { id_type_document = 1, code = "I", name = "Ingreso" }, new Coins { id_coin = 1, code = "MXN" }, new UseCfdi { id_use_cfdi = 1, code = "G03" },
                new CfdiPeriodicity { code = "04" }, new CfdiMonths { code = "01" });
            await c.SaveChangesAsync();
        }
        // Opens series A at folio 1 for branch 1 and document type 1; the tests expect the first
        // real invoice to take folio 1 and the next one folio 2.
        await Send(client, "POST", "api/SettingsSeriesFolios/Create", new { id_branch = 1, id_type_document = 1, serie = "A", folio = 1, status = true });
        return (api, client);
    }

    /// <summary>
    /// Every id names a row seeded with id 1. The tests use type "P" for N1 and "C" for company 1's
    /// N2 and N3.
    /// </summary>
    static object Invoice(string type, params int[] orders) => new
    {
        id_branch = 1, type_invoice = type, id_type_document = 1, id_coin = 1, id_pay_method = 1, id_use_cfdi = 1, email = "ana@lab.test", work_orders = orders
    };

    [Fact]
    public async Task Work_orders_are_invoiced_once_and_the_invoices_listed_downloaded_mailed_and_cancelled()
    {
        // Takes one free port for the billing program and one for the SMTP sink.
        var (port, smtp) = (ConsoleProgram.FreePort(), ConsoleProgram.FreePort());
        // The billing program gets its port as its only argument; disposing billing at the end of
        // the test kills it.
        using var billing = Program("stubs/Billing", port, port.ToString());
        using var sink = Sink(smtp);
        // Billing:Url and Email:Port override appsettings.json, so the host sends invoices to the
        // billing program and mail to the sink.
        var (api, client) = await Invoicing(new() { ["Billing:Url"] = $"http://127.0.0.1:{port}", ["Email:Port"] = smtp.ToString() });
        // Being declared last, the host is disposed before sink and billing.
        using var _ = api;
        var url = "api/Invoice/";
        Task<JsonElement> Read(string path) => Send(client, "GET", url + path);
        Task<JsonElement> Post(string path, object body = null) => Send(client, "POST", url + path, body);
        // Lists company 1's uninvoiced orders with 16% tax added: N2 is 90 + 14.40 = 104.40 and N3
        // is 230 + 36.80 = 266.80.
        Assert.Equal("104.40,266.80", Column(await Read("GetFilterWorkOrdersInvoice?id_company=1"), "total"));
        // Both orders of patient 2 match the query; N3, created on day 7, is expected before N2
        // from day 6.
        Assert.Equal("N3,N2", Column(await Read("GetFilterWorkOrders?query=Luis"), "nim"));
        var lines = await Read("GetDetailWorkOrderInvoice/0/C/1/false?dateFrom=2026-01-01&dateTo=2026-01-31&id_company=1");
        // Returns one line per exam or profile on company 1's January orders, with tax at 16% of
        // the discounted price: Glucose 90 → 14.40, Cholesterol 50 → 8.00, Lipids 180 → 28.80.
        Assert.Equal("Glucose,Cholesterol,Lipids|14.40,8.00,28.80", Column(lines, "description") + "|" + Column(lines, "tax"));
        // Only N1 has a payment with pay method 1; periodicity 04 and month 01 match the seeded
        // catalogue rows.
        Assert.Equal("N1", Column(await Read("GetDetailWorkOrderGeneralPub/04/01/2026-01-01/2026-01-31?branch=1&id_pay_method=1"), "nim"));
        // No periodicity has code 99, so the route answers NotFound.
        Assert.Equal(NotFound, await Status(client, "GET", url + "GetDetailWorkOrderGeneralPub/99/01/2026-01-01/2026-01-31"));

        // A preview of N1 prices 100 + 50 = 150 with 24.00 tax for 174.00. It takes no folio,
        // since the next real invoice still gets folio 1.
        Assert.Equal("150.0|24.00|174.00", Get(await Post("Create?is_preview=true", Invoice("P", 1)), "subtotal", "tax", "total"));
        var first = await Post("Create", Invoice("P", 1));
        // Invoicing N2 and N3 together takes folio 2 and totals 104.40 + 266.80 = 371.20.
        Assert.Equal("2|371.20", Get(await Post("Create", Invoice("C", 2, 3)), "folio", "total"));
        // N1 is already on an invoice in force, so invoicing it again is a Conflict.
        Assert.Equal(Conflict, await Status(client, "POST", url + "Create", Invoice("P", 1)));
        // Patient 1's only order is now invoiced, so none are left to list.
        Assert.Empty((await Read("GetFilterWorkOrdersInvoice?id_patient=1")).EnumerateArray());

        var (id, uuid) = (first.GetProperty("id_invoice").GetInt32(), Get(first, "uuid"));
        // Filtering by type P lists only the first invoice, folio 1.
        Assert.Equal("1", Column(await Read("GetFilterInvoices/P"), "folio"));
        // N1's two exams give two detail lines, both carrying N1.
        Assert.Equal("N1,N1", Column((await Read($"GetDetailInvoice/{id}")).GetProperty("details"), "nim"));
        Assert.Equal(uuid, Get(await Read($"GetInvoiceById/{id}"), "uuid"));
        // With one row per page, total still counts both invoices, and the row shown is folio 2,
        // the newer one, with the seeded document type's name.
        var page = await Read("GetListInvoices?typeDocument=I&page_size=1&dateIni=2026-01-01");
        Assert.Equal("2|2|Ingreso", Get(page, "total") + "|" + Get(page.GetProperty("data")[0], "folio", "type_document"));

        // The body must parse as XML and carry the created invoice's UUID attribute.
        Assert.Contains($"UUID=\"{uuid}\"", XDocument.Parse(await (await client.PostAsync($"{url}DownloadXml/{id}", null)).Content.ReadAsStringAsync()).ToString());
        // Fetches the same invoice's PDF by UUID, then through work order 1, then the pre-invoice
        // and support documents by invoice id; each must open with at least one page.
        Opens(await Post($"DownloadPdfInvoice/{uuid}"));
        Opens(await Post("donwloadinvoice", new { UUID = "", id_work_order = 1 }));
        Opens(await client.GetByteArrayAsync($"{url}DownloadPreInvoice/{id}"));
        Opens(await client.GetByteArrayAsync($"{url}DownloadInvoiceSupport/{id}"));
        // Mails the invoice; the sink must print a message holding its 174.00 total.
        await Post("SendInvoiceEmail", new { UUID = uuid });
        await Mail(sink, "Total 174.00");

        var cancel = new[] { new { id_invoice = id, motive = "02" } };
        // After cancelling, N1 is invoiceable again and shows in the uninvoiced list, while
        // cancelling the same invoice a second time is a Conflict.
        await Post("CreateInvoiceCancellation", cancel);
        Assert.Equal("N1", Column(await Read("GetFilterWorkOrdersInvoice?id_patient=1"), "nim"));
        Assert.Equal(Conflict, await Status(client, "POST", url + "CreateInvoiceCancellation", cancel));
    }

    [Fact]
    public async Task Cfdi_catalogues_list_by_version_person_regime_and_periodicity()
    {
        using var api = new KernelApi();
        // A non-admin user reads the catalogue routes.
        var client = await api.SignedIn(admin: false);
        using (var c = api.Context())
        {
            // Seeds three tax regimes, of which 616 is version 3.3. Regime 1 is linked to both
            // uses; D01 is flagged for physical persons only and G03 for both.
            c.AddRange(new TypeDocument { code = "I" }, new Coins { code = "USD" }, new Coins { code = "MXN" }, new CfdiPeriodicity { code = "04" }, new TypeRelationship { code = "01" },
                new TaxRegime { id_tax_regime = 1, code = "601", version = "4.0", moral_person = true }, new TaxRegime { id_tax_regime = 2, code = "605", version = "4.0", physical_person = true },
                new TaxRegime { id_tax_regime = 3, code = "616", version = "3.3" },
                new UseCfdi { id_use_cfdi = 1, code = "G03", physical_person = true, moral_person = true }, new UseCfdi { id_use_cfdi = 2, code = "D01", physical_person = true },
                new TaxRegimeUseCfdi { id_tax_regime = 1, id_use_cfdi = 1 }, new TaxRegimeUseCfdi { id_tax_regime = 1, id_use_cfdi = 2 },
                new CfdiMonths { code = "01", id_periodicity = 1 }, new CfdiMonths { code = "13", id_periodicity = 2 });
            await c.SaveChangesAsync();
        }
        var codes = new List<string>();
        // Each route's codes are joined with commas, then all routes with "|" in the order listed.
        foreach (var list in new[] { "ListTypeDocument", "ListCoins", "ListTaxRegime/4.0", "ListTaxRegime/4.0?physical_person=true", "ListUseCfdi/1/true", "ListUseCfdi/1/false",
            "ListCfdiPeriodicities", "ListMonths?id_periodicity=2", "ListRelationships" })
            codes.Add(Column(await Send(client, "GET", "api/CfdiCatalog/" + list), "code"));
        // Coins come back sorted by code, MXN before USD, though USD was added first. Version 4.0
        // drops 616 and physical_person=true leaves 605. Regime 1 with true gives both linked
        // uses, with false only G03. Periodicity 2 gives month 13.
        Assert.Equal("I|MXN,USD|601,605|605|D01,G03|G03|04|13|01", string.Join("|", codes));
    }

    [Fact]
    public async Task Series_and_folios_are_kept_per_branch_and_document_type()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: false);
        using (var c = api.Context())
        {
            // Seeds two document types, so branch 1 can hold one series of each.
            c.AddRange(new TypeDocument { id_type_document = 1, name = "Ingreso" }, new TypeDocument { id_type_document = 2, name = "Egreso" });
            await c.SaveChangesAsync();
        }
        var url = "api/SettingsSeriesFolios/";
        Task<JsonElement> Read(string path) => Send(client, "GET", url + path);
        object Serie(int type, string serie, int folio, bool status = true, int id = 0) => new { id_invoice_settings = id, id_branch = 1, id_type_document = type, serie, folio, status };
        await Send(client, "POST", url + "Create", Serie(1, "A", 1));
        await Send(client, "POST", url + "Create", Serie(2, "NC", 5));
        // A second series for branch 1 and document type 1 is a Conflict, even with another folio.
        Assert.Equal(Conflict, await Status(client, "POST", url + "Create", Serie(1, "A", 3)));
        var list = await Read("List/1");
        // List/1 returns branch 1's series with their document type names joined in.
        Assert.Equal("A,NC|Ingreso,Egreso", Column(list, "serie") + "|" + Column(list, "type_document"));
        // NC is the second listed row.
        var nc = list[1].GetProperty("id_invoice_settings").GetInt32();
        // Deactivates NC and moves its folio to 9; with status=true only A is listed.
        await Send(client, "PUT", url + "Update", Serie(2, "NC", 9, false, nc));
        Assert.Equal("A", Column(await Read("List/1?status=true"), "serie"));
        // After NC is deleted the unfiltered list holds only A, and deleting it again is NotFound.
        await Send(client, "DELETE", url + nc);
        Assert.Equal("A", Column(await Read("List/1"), "serie"));
        Assert.Equal(NotFound, await Status(client, "DELETE", url + nc));
    }

    [Fact]
    public async Task Reports_chart_prices_and_requests_and_count_a_company_s_tests_on_invoices_in_force()
    {
        var smtp = ConsoleProgram.FreePort();
        using var sink = Sink(smtp);
        // Reuses the invoicing seed with mail going to the sink and no billing program.
        var (api, client) = await Invoicing(new() { ["Email:Port"] = smtp.ToString() });
        using var _ = api;
        using (var c = api.Context())
        {
            // Glucose gets prices on day 2 and day 20, Lipids one price, and both external
            // laboratories offer exam 1. Invoice 1 (A-7) covers N2's Glucose, while invoice 2
            // covers N3's Lipids but was cancelled on day 9.
            c.AddRange(new Price { id_exam = 1, price = 90, created_at = Day(2) }, new Price { id_exam = 1, price = 100, created_at = Day(20) }, new Price { id_profile = 7, price = 200 },
                new ExternalLaboratories { name = "Lab A" }, new ExternalLaboratories { name = "Lab B" },
                new ExternalLaboratoryTests { id_external_laboratory = 1, id_exam = 1 }, new ExternalLaboratoryTests { id_external_laboratory = 2, id_exam = 1 },
                new ExternalLaboratoryTestPrices { id_external_laboratory_test = 1 }, new ExternalLaboratoryTestPrices { id_external_laboratory_test = 2 },
                new Invoices { id_invoice = 1, serie = "A", folio = "7" }, new InvoiceDetails { id_invoice = 1, id_work_order = 2, id_exam = 1 },
                new Invoices { id_invoice = 2, cancelled_at = Day(9) }, new InvoiceDetails { id_invoice = 2, id_work_order = 3, id_profile = 7 }, Test(2, 2, 0)); // N2 gains a profile's exam, priced 0
            await c.SaveChangesAsync();
        }
        var url = "api/Reports/";
        Task<JsonElement> Read(string path) => Send(client, "GET", url + path);
        // Only the day-2 price of 90 lies between January 1 and 10.
        var exam = (await Read("GetExamPricesChart?IdExam=1&from=2026-01-01&to=2026-01-10"))[0];
        Assert.Equal("Glucose|2026-01-02|90.0", Get(exam, "name") + "|" + Column(exam.GetProperty("data"), "x") + "|" + Column(exam.GetProperty("data"), "y"));
        var profile = (await Read("GetProfilePricesChart?idProfile=7"))[0];
        Assert.Equal("Lipids|200.0", Get(profile, "name") + "|" + Column(profile.GetProperty("data"), "y"));
        // Both external laboratories offer exam 1; the id_external_laboratory filter keeps only
        // the second.
        Assert.Equal("Lab A,Lab B", Column(await Read("GetPricesReferenceTest/1")));
        Assert.Equal("Lab B", Column(await Read("GetPricesReferenceTest/1?id_external_laboratory=2")));
        // Exam 9 has no prices, so the answer is NotFound.
        Assert.Equal(NotFound, await Status(client, "GET", url + "GetExamPricesChart?IdExam=9"));
        var exams = await Read("GetExamsPopularExams/2026-01-01,2026-01-31");
        // Counts exam rows across N1, N2 and N3: Cholesterol appears 3 times (N1, N2's added row,
        // N3) and Glucose 2 times (N1, N2).
        Assert.Equal("Cholesterol,Glucose|3,2", Items(exams, "labels") + "|" + Items(exams, "series"));
        Assert.Equal("Lipids", Items(await Read("GetProfilesPopularProfiles/2026-01-01,2026-01-31"), "labels"));

        var share = await Read("GetTestPercentageInvoice/1?from=2026-01-01&to=2026-01-31");
        // Company 1's lines sum to 90 + 0 + 50 + 180 = 320. Only invoice 1 is in force, so just
        // N2's Glucose at 90 counts as invoiced, and 1 of 3 tests gives 33.33 percent.
        Assert.Equal("3|1|33.33|320.0|90.0", Get(share, "total_tests", "invoiced_tests", "percentage", "total_amount", "invoiced_amount"));
        // Reads the Lipids profile on N3: 200 less its 20 discount.
        Assert.Equal("1|180.0", Get(await Read("GetTesSumPrices/1?id_profile=7"), "total_tests", "total_amount"));
        // Without send_email, DetailStaments answers with the statement as a PDF.
        Opens(await (await client.PostAsync(url + "DetailStaments", JsonContent.Create(new { id_company = 1, date_from = "2026-01-01" }))).Content.ReadAsByteArrayAsync());
        var mailed = await client.PostAsync(url + "DetailStaments", JsonContent.Create(new { id_company = 1, send_email = true }));
        // With send_email it answers with a plain-text confirmation instead, and the statement
        // goes to the sink.
        Assert.Equal("CORREO ENVIADO", await mailed.Content.ReadAsStringAsync());
        // The mail lists N2 at 90.00 with invoice A-7, and N3 at 230.00 with its order date but no
        // invoice, because its invoice is cancelled.
        await Mail(sink, "N2   90.00   A-7=0A2026-01-07   N3   230.00");
    }

    [Fact]
    public async Task Metadata_is_fetched_from_its_source_once_per_uuid_then_paged_and_summed()
    {
        var port = ConsoleProgram.FreePort();
        var file = Path.Combine(new ConsoleProgram().WorkingFolder, "metadata.json");
        // Writes three documents for the source to serve: U1 and U2 dated in January and U3 in
        // March; only U1 has a status and an issuer name.
        File.WriteAllText(file, """
            {"metadata": [{"uuid": "U1", "name_issuer": "Acme", "date_issue": "2026-01-05", "amount": 100, "status": true},
            {"uuid": "U2", "date_issue": "2026-01-06", "amount": 50}, {"uuid": "U3", "date_issue": "2026-03-01"}]}
            """);
        // The source program gets the file, its port and the token it accepts.
        using var source = Program("stubs/OutsideSystem", port, file, port.ToString(), "secret");
        var settings = new Dictionary<string, string> { ["Metadata:Url"] = $"http://127.0.0.1:{port}/metadata", ["Metadata:Token"] = "secret" };
        using var api = new KernelApi(settings);
        // The metadata routes are called without signing in.
        var client = api.CreateClient();
        var period = new { date_from = "2026-01-01", date_to = "2026-01-31" };
        // The January period fetches U1 and U2, as U3 falls outside it. The same period again
        // updates both instead of adding them, so each uuid is stored once.
        Assert.Equal("2|0", Get(await Send(client, "POST", "api/Metadata/Create", period), "added", "updated"));
        Assert.Equal("0|2", Get(await Send(client, "POST", "api/Metadata/Create", period), "added", "updated"));
        var page = await Send(client, "GET", "api/Metadata/List?page_size=1");
        // With one row per page, total counts both documents, and U2, with the later date_issue,
        // comes first.
        Assert.Equal("2|U2", Get(page, "total") + "|" + Column(page.GetProperty("data"), "uuid"));
        // The search matches U1's issuer name.
        Assert.Equal("U1", Column((await Send(client, "GET", "api/Metadata/List?search=Acme")).GetProperty("data"), "uuid"));
        // U2 has no status and counts as cancelled with its 50; U1, with status true, is active
        // with 100.
        Assert.Equal("2|1|100.0|50.0", Get(await Send(client, "GET", "api/Metadata/GetIndicators"), "total", "cancelled", "amount_active", "amount_cancelled"));

        // A second host sends a token the source does not accept and gets a Conflict for the same
        // request.
        settings["Metadata:Token"] = "wrong";
        using var wrong = new KernelApi(settings);
        Assert.Equal(Conflict, await Status(wrong.CreateClient(), "POST", "api/Metadata/Create", period));
    }

    [Fact]
    public async Task The_fields_of_an_ID_card_image_are_read()
    {
        var folder = new ConsoleProgram().WorkingFolder;
        // Writes the card text with one field per line, under labels such as NOMBRE, CURP and
        // VIGENCIA.
        File.WriteAllText(Path.Combine(folder, "card.txt"), "NOMBRE\nPEREZ\nLOPEZ\nJUAN CARLOS\nDOMICILIO\nAV REFORMA 100\nCOL CENTRO 06000\n" +
            "CLAVE DE ELECTOR PRLPJN90010109H100\nCURP PELJ900101HDFRPN29\nFECHA DE NACIMIENTO 01/01/1990\nSEXO H\nVIGENCIA 2020 - 2030\n");
        // text2image renders the text as card.tif in the working folder with DejaVu Sans on a
        // 1600×1200 page, and the test waits for it to exit before reading the file.
        Process.Start(new ProcessStartInfo("text2image", ["--text=card.txt", "--outputbase=card", "--font=DejaVu Sans", "--fonts_dir=/usr/share/fonts/truetype/dejavu", "--xsize=1600", "--ysize=1200"])
            { WorkingDirectory = folder, RedirectStandardError = true }).WaitForExit();
        using var api = new KernelApi();
        var client = api.CreateClient();
        // Sends the image as the form field "rutaImagen".
        var form = new MultipartFormDataContent { { new ByteArrayContent(File.ReadAllBytes(Path.Combine(folder, "card.tif"))), "rutaImagen", "card.tif" } };
        // The three lines under NOMBRE become the two surnames and the given name, and the two
        // address lines join with a space. The labels before the elector key, CURP, birth date,
        // sex and validity are dropped.
        Assert.Equal("PEREZ|LOPEZ|JUAN CARLOS|AV REFORMA 100 COL CENTRO 06000|PRLPJN90010109H100|PELJ900101HDFRPN29|01/01/1990|H|2020 - 2030",
            Get(await Json(client.PostAsync("api/OCR/prueba", form)), "paternal_surname", "maternal_surname", "name", "address", "elector_key", "curp", "birthday", "gender", "validity"));
        // A form without the image field is a Conflict.
        Assert.Equal(Conflict, (await client.PostAsync("api/OCR/prueba", new MultipartFormDataContent { { new StringContent("x"), "other" } })).StatusCode);
    }

    /// <summary>
    /// Parses the body as JSON whatever the status code.
    /// </summary>
    static async Task<JsonElement> Json(Task<HttpResponseMessage> response) => JsonDocument.Parse(await (await response).Content.ReadAsStringAsync()).RootElement;
}
