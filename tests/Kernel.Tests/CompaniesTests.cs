/*
 * Exercises the web API's companies, microsite, agreements, periods and payments, discounts,
 * doctors and patients endpoints over HTTP, each test against its own KernelApi instance. Short
 * helpers wrap the shared Send, Status and Column calls: they read JSON fields, post and put
 * bodies, send multipart forms, and assert an expected error status. Rows writing straight to the
 * database seeds catalogue records the tests don't create through endpoints. Agreements builds a
 * shared fixture of two agreements, which the agreement tests then drive through activation,
 * pricing, periods, payments and the company web site.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Entities.Configuration;
using static System.Net.HttpStatusCode;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class CompaniesTests
{
    static int Id(JsonElement x, string name) => x.GetProperty(name).GetInt32();
    static string Text(JsonElement x, string name) => x.GetProperty(name).ToString();
    /// <summary>
    /// The "0" format rounds to a whole number, so 90.00 prints as "90".
    /// </summary>
    static string Num(JsonElement x, string name) => $"{x.GetProperty(name).GetDecimal():0}";
    /// <summary>
    /// With no name, each array element is read as the number itself, as for the plain values array
    /// of the expired wallet.
    /// </summary>
    static string Numbers(JsonElement rows, string name = null) => string.Join(",", rows.EnumerateArray().Select(x => $"{(name == null ? x : x.GetProperty(name)).GetDecimal():0}"));
    static DateTime Today => DateTime.Today;
    static Task<JsonElement> Get(HttpClient c, string url) => Send(c, "GET", url);
    static Task<JsonElement> Post(HttpClient c, string url, object body = null) => Send(c, "POST", url, body);
    static Task<JsonElement> Put(HttpClient c, string url, object body) => Send(c, "PUT", url, body);
    /// <summary>
    /// Reads a top-level JSON array. The assertions compare the result with comma-joined text such
    /// as "SA,Labs".
    /// </summary>
    static async Task<string> Names(HttpClient c, string url, string name = "name") => Column(await Get(c, url), name);
    /// <summary>
    /// Same as Names, but for paged answers, whose rows sit under "data".
    /// </summary>
    static async Task<string> Data(HttpClient c, string url, string name = "name") => Column((await Get(c, url)).GetProperty("data"), name);
    static async Task Fails(HttpStatusCode code, HttpClient c, string method, string url, object body = null) => Assert.Equal(code, await Status(c, method, url, body));
    static Task Conflicts(HttpClient c, string url, object body) => Fails(Conflict, c, "POST", url, body);
    /// <summary>
    /// The RFC becomes "R" plus the code, which is why company A1 is later looked up as "RA1". The
    /// username is only needed for microsite sign-in, and the password is always "secret".
    /// </summary>
    static async Task<int> Company(HttpClient c, string code, string username = null) =>
        Id(await Post(c, "api/Company/Create", new { code, name = "Co " + code, rfc = "R" + code, type_client = 1, username, password = "secret" }), "id_company");
    /// <summary>
    /// Parts with a file name go in as file parts, the others as plain fields. Any status outside
    /// 2xx fails the test.
    /// </summary>
    static async Task Form(HttpClient c, string method, string url, params (string name, string text, string file)[] parts)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, text, file) in parts)
            if (file == null) form.Add(new StringContent(text), name); else form.Add(new StringContent(text), name, file);
        Assert.True((await c.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = form })).IsSuccessStatusCode);
    }
    /// <summary>
    /// Adds the rows through the API's own database context and saves them in one call.
    /// </summary>
    static void Rows(KernelApi api, params object[] rows)
    {
        using var db = api.Context();
        db.AddRange(rows);
        db.SaveChanges();
    }

    /// <summary>
    /// Every order falls on the 5th of a month in 2026, so date filters below cut between months.
    /// </summary>
    static WorkOrder Order(int company, int month, Patient p, string nim) => new() { id_company = company, created_at = new(2026, month, 5), id_patient = p.id_patient, nim = nim };

    [Fact]
    public async Task Companies_with_business_names_images_and_csv()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: false);
        var (a, b, url) = (await Company(c, "A1"), await Company(c, "B2"), "api/Company/");
        // A second company with code A1 must be refused with 409.
        await Conflicts(c, url + "Create", new { code = "A1" });
        await Put(c, url + "Update", new { id_company = b, code = "B2", name = "Beta", type_client = 2 });
        await Put(c, url + "UpdateBusinessName", new { id_company = a, business_name = "SA" });
        await Put(c, url + "UpdateBusinessName", new { id_company = a, business_name = "Labs" });
        Assert.Equal("SA,Labs", await Names(c, $"{url}ListBusinessNames/{a}", "business_name"));
        // The logo content is the text "png", which lets the test read the stored file back and
        // compare it below.
        await Form(c, "POST", url + "CreateOrUpdateImages", ("id_company", $"{a}", null), ("logo", "png", "logo.png"));
        var detail = await Get(c, url + "GetInformationCompanyByRfc/RA1");
        // The logo field holds a path to the stored file, which is read straight from disk.
        Assert.Equal((2, "png"), (detail.GetProperty("business_names").GetArrayLength(), File.ReadAllText(Text(detail, "logo"))));

        // The first CSV line is a header. B2 already exists and is expected to take the name "Beta
        // Two", while C3 is new.
        await Form(c, "POST", url + "LoadCsvClients", ("file", "h\nB2,Beta Two,R,b,1,2\nC3,Gamma,R,c,2,1", "c.csv"));
        await Send(c, "DELETE", url + a);
        // After deleting A1, the list holds only the renamed B2 and the imported C3.
        Assert.Equal("Beta Two,Gamma", await Names(c, url + "List"));
        await Fails(NotFound, c, "GET", $"{url}GetInformationCompany/{a}");
    }

    [Fact]
    public async Task Microsite_sign_in_refresh_and_work_orders()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: false);
        var (a, other, site) = (await Company(c, "A1", "alpha"), await Company(c, "B2", "beta"), api.CreateClient());
        // A wrong microsite password answers 403, not 401.
        await Fails(Forbidden, site, "POST", "api/Company/LoginMicrosite", new { username = "alpha", password = "wrong" });
        site.DefaultRequestHeaders.Authorization = new("Bearer", Text(await Post(site, "api/Company/LoginMicrosite", new { username = "alpha", password = "secret" }), "token"));
        // Refresh must return the company the token was issued for.
        Assert.Equal(a, Id(await Post(site, "api/Company/Refresh"), "id_company"));

        var (ana, luis) = (new Patient { name = "Ana" }, new Patient { name = "Luis" });
        Rows(api, ana, luis);
        // Company A has three orders (January, February and March) for two distinct patients. The
        // fourth order belongs to the other company and must not be counted.
        Rows(api, Order(a, 1, ana, "N100"), Order(a, 2, luis, "N200"), Order(a, 3, ana, "N300"), Order(other, 2, luis, "N400"));
        var detail = await Get(site, $"api/Microsite/DetailMicrosite{a}");
        Assert.Equal(("3", "2"), (Text(detail, "work_orders"), Text(detail, "patients")));
        // From February on, only N200 and N300 remain, so the total is 2. With one row per page,
        // N300 coming first shows the later order is listed first.
        var page = await Get(site, $"api/Microsite/GetListPatients?id_company={a}&date_from=2026-02-01&page_size=1");
        Assert.Equal(("2", "N300"), (Text(page, "total"), Column(page.GetProperty("data"), "nim")));
        // The token is for company A, so asking for the other company's patients answers 403.
        await Fails(Forbidden, site, "GET", $"api/Microsite/GetListPatients?id_company={other}");
    }
    /// <summary>
    /// Each range tuple becomes a { min, max, percentage } row of the test.
    /// </summary>
    static object Test(int exam, decimal price, params (int min, int max, int pct)[] ranges) =>
        new { id_exam = exam, price, ranges = ranges.Select(r => new { r.min, r.max, percentage = r.pct }) };
    static async Task<(HttpClient, int, int)> Agreements(KernelApi api)
    {
        var c = await api.SignedIn(admin: true);
        // Exams 7 and 8 and financing method 1 are inserted directly because the agreements refer
        // to them.
        Rows(api, new Exam { id_exam = 7, name = "Glucose" }, new Exam { id_exam = 8, name = "Urea" }, new FinancingMethods { id_financing_methods = 1 });
        var company = await Company(c, "A1");
        // AG1 prices exam 7 at 100 with a 10% range for 1-2 and a 20% range for 3-9, and has a
        // credit limit of 1000.
        await Post(c, "api/Agreement/Create", new { id_company = company, code = "AG1", id_financing_methods = 1, credit_limit = 1000, tests = new[] { Test(7, 100, (1, 2, 10), (3, 9, 20)) } });
        await Post(c, "api/Agreement/Create", new { id_company = company, code = "AG2", id_commercial_line = 5, tests = new[] { Test(8, 50) } });
        // Returns the id of the first listed agreement, which the callers treat as AG1.
        return (c, company, Id((await Get(c, "api/Agreement/List"))[0], "id_agreement"));
    }

    [Fact]
    public async Task Agreements_price_tests_by_range_once_active()
    {
        using var api = new KernelApi();
        var (c, company, id) = await Agreements(api);
        var (url, price) = ("api/Agreement/", $"api/Agreement/GetInformationExam/7,1,1?id_company={company}");
        // A range whose min of 5 exceeds its max of 1 is refused with 409.
        await Conflicts(c, url + "Create", new { id_company = company, tests = new[] { Test(7, 1, (5, 1, 1)) } });
        // Before activation, the exam has no agreement price, so the lookup answers 404.
        await Fails(NotFound, c, "GET", price);
        await Fails(Conflict, c, "PUT", url + "UpdateStatus", new { id_agreement = id + 1, status = true });
        await Put(c, url + "UpdateStatus", new { id_agreement = id, status = true });
        // 90 is the price of 100 less the 10% of the 1-2 range.
        Assert.Equal("90", Num(await Get(c, price), "price_agreement"));

        var range = Id((await Get(c, $"{url}GetAgreementId/{id}")).GetProperty("tests")[0].GetProperty("ranges")[0], "id_agreement_test_ranges");
        Rows(api, new Profile { id_profile = 3, name = "Lipids" });
        // The update raises exam 7 to 200 with a 25% range for 1-1, adds exam 8 and profile 3.
        await Put(c, url + "Update", new { id_agreement = id, id_company = company, id_financing_methods = 1, tests = new[] { Test(7, 200, (1, 1, 25)), Test(8, 40), new { id_profile = 3, price = 60m } } });
        // Deletes the original 1-2 range by the id read above.
        await Send(c, "DELETE", $"{url}DeleteTestRange/{range}");
        var page = await Get(c, $"{url}GetAgreementTestId/{id}/1/1?page_size=1&search=e");
        var ranges = page.GetProperty("data")[0].GetProperty("ranges");
        // The search "e" matches Glucose and Urea but not Lipids, so the total is 2 and the first
        // page shows Glucose. Its ranges read mins "3,1" and maxes "9,1": the old 3-9 range
        // survived the update and the new 1-1 range was added.
        Assert.Equal(("2", "Glucose", "3,1", "9,1"), (Text(page, "total"), Column(page.GetProperty("data")), Numbers(ranges, "min"), Numbers(ranges, "max")));
        // 150 is the new price of 200 less the 25% of the 1-1 range.
        Assert.Equal("150", Num(await Get(c, price), "price_agreement"));
        Assert.Equal("Lipids", Column((await Get(c, $"{url}GetAgreementTestId/{id}/1/1?search=Lip")).GetProperty("data")));
        await Send(c, "DELETE", $"{url}DeleteTest/{Id(page.GetProperty("data")[0], "id_agreement_test")}");
        // Without the exam 7 test, the price lookup answers 404 again.
        await Fails(NotFound, c, "GET", price);

        await Put(c, url + "UpdateCategoryLimitCreditAgreement", new { id_agreement = id, category = "A", credit_limit = 500 });
        // AG2 was created without a credit limit, so it reads 0 next to AG1's new 500.
        Assert.Equal("500,0", Numbers((await Get(c, $"{url}GetAllAgreementsByClient/{company}")).GetProperty("agreements"), "credit_limit"));
        await Send(c, "DELETE", url + id);
        Assert.Equal("AG2", await Names(c, $"{url}ListAgreementByCompany/{company}", "code"));
    }

    [Fact]
    public async Task Agreement_periods_returns_payments_reports()
    {
        using var api = new KernelApi();
        var (c, company, id) = await Agreements(api);
        using (var db = api.Context())
        {
            // The agreement is expected to hold exactly one period after creation.
            var first = db.AgreementPeriod.Single(p => p.id_agreement == id);
            (first.to, first.payment_required) = (DateTime.Now.AddDays(-45), true);
            // Every transaction goes to work order 1 in the first period. Rows with a discount id
            // are the discount lines, here -30.
            AgreementTransaction T(int amount, int? discount) => new() { id_agreement = id, id_agreement_period = first.id_agreement_period, id_work_order = 1, amount = amount, id_work_order_discount = discount, created_at = DateTime.Now };
            db.AddRange(T(300, null), T(-30, 1), new AgreementPeriod { id_agreement = id, from = DateTime.Now.AddDays(-45) });
            db.SaveChanges();
        }
        var (url, pay) = ("api/Agreement/", "api/AgreementPayment/");
        // This return of 20 is listed later as -20 but does not appear in period 1's transactions.
        await Post(c, url + "CreateReturnTransaction", new { id_agreement = id, amount = 20 });
        // Period 1 owes 300 - 30 = 270.
        Assert.Equal("270", Numbers(await Get(c, url + "ListAgreementsPendingPay"), "balance"));
        Assert.Equal("0,270,0,0", Numbers((await Get(c, url + "GetExpiredWallet")).GetProperty("values")));
        var info = await Get(c, $"{url}GetInformationAgreement/{id}");
        // The open period added above is number 2. Available credit is 1000 - (300 - 30 - 20) =
        // 750.
        Assert.Equal(("2", "750"), (Text(info.GetProperty("period"), "number_period"), Num(info, "credit_available")));
        Assert.Equal("300,-30", Numbers((await Get(c, $"{url}UpdateFromPeriod/{id}/1")).GetProperty("transactions"), "amount"));

        // A payment of 300 exceeds the 270 owed on period 1, so it is refused.
        await Conflicts(c, pay + "Create", new { id_agreement = id, number_period = 1, amount = 300 });
        await Post(c, pay + "Create", new { id_agreement = id, number_period = 1, amount = 70, reference = "T1" });
        await Post(c, pay + "Create", new { id_agreement = id, number_period = 1, amount = 200, reference = "T2" });
        // 70 + 200 settles the 270, so period 1 is PAID while the other two periods stay OPEN.
        Assert.Equal("PAID,OPEN,OPEN", await Names(c, $"{url}GetReportAgreementStatus/{company}", "status"));
        var payments = await Get(c, $"{pay}List/{id},1");
        await Send(c, "DELETE", pay + Id(payments[1], "id_agreement_payment"));
        var mine = (await Get(c, $"{pay}ListAgreementByClient/{company}"))[0];
        // After deleting the 200 payment, the balance is 300 - 30 - 20 - 70 = 180, with one period
        // pending.
        Assert.Equal(("180", 1), (Num(mine, "balance"), mine.GetProperty("pending_periods").GetArrayLength()));
        Assert.Equal("300,-30,-20", Numbers(await Get(c, $"{url}GetAgreementDetailReportTransaction/{company}"), "amount"));
    }

    [Fact] // once CompanyWebSiteController is in the build
    public async Task Company_web_site_shows_its_own_agreements()
    {
        using var api = new KernelApi();
        var (c, company, id) = await Agreements(api);
        await Put(c, "api/Company/Update", new { id_company = company, code = "A1", name = "Alpha", username = "alpha", password = "secret" });
        var (site, url) = (api.CreateClient(), "api/CompanyWebSite/");
        // The web site client signs in with the microsite credentials set just above.
        site.DefaultRequestHeaders.Authorization = new("Bearer", Text(await Post(site, "api/Company/LoginMicrosite", new { username = "alpha", password = "secret" }), "token"));
        Assert.Equal("Alpha", Text(await Get(site, url + "GetInformationCompany"), "name"));
        Assert.Equal("OPEN,OPEN", await Names(site, url + "GetReportAgreementStatus", "status"));
        Assert.Equal("AG1", Column((await Get(site, $"{url}UpdateFromPeriod/{id}/1")).GetProperty("agreements"), "code"));
        await Post(c, "api/Agreement/Create", new { id_company = await Company(c, "B2"), code = "AG3", tests = new[] { Test(8, 50) } });
        // The agreement at id + 2 is taken to be AG3, which belongs to company B2, so this client
        // gets 403.
        await Fails(Forbidden, site, "GET", $"{url}UpdateFromPeriod/{id + 2}/1");
        // The statement answer is read as a PDF and must have one page.
        using (var statement = PdfSharpCore.Pdf.IO.PdfReader.Open(await (await site.PostAsJsonAsync(url + "DetailStaments", new { date_from = "2020-01-01" })).Content.ReadAsStreamAsync(), PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.ReadOnly))
            Assert.Equal(1, statement.PageCount);
        // The admin's token is refused on the web site endpoints.
        await Fails(Forbidden, c, "GET", url + "GetAgreementDetailReportTransaction");
    }

    [Fact]
    public async Task Common_discounts_apply_by_branch_condition_section()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        // Glucose and Urea are in section 1 and Iron in section 2, which the Adults discount's
        // section and exclusion rules act on.
        Rows(api, new Exam { id_exam = 7, name = "Glucose", id_section = 1 }, new Exam { id_exam = 8, name = "Urea", id_section = 1 }, new Exam { id_exam = 9, name = "Iron", id_section = 2 }, new Profile { id_profile = 4, name = "Lipids" });
        var adult = Id(await Post(c, "api/Patient", new { name = "Ana", birthday = Today.AddYears(-30) }), "id_patient");
        var child = Id(await Post(c, "api/Patient", new { name = "Leo", birthday = Today.AddYears(-5) }), "id_patient");
        var (url, by) = ("api/CommonDiscount/", "api/CommonDiscount/SearchCommonDiscountByPatient/");
        var adults = Id(await Post(c, url + "Create", new { name = "Adults", percentage = 10, membership_percentage = 15, date_from = Today, date_to = Today,
            branches = new[] { 1 }, sections = new[] { 1 }, exams_exclude = new[] { 8 }, conditions = new[] { new { min_age = 18 } }, tests = new object[] { new { id_exam = 9, percentage = 30 }, new { id_profile = 4 } } }), "id_common_discount");
        var all = Id(await Post(c, url + "Create", new { name = "All", percentage = 5, date_from = Today, date_to = Today }), "id_common_discount");
        // An end date before the start date is refused with 409.
        await Conflicts(c, url + "Create", new { date_from = Today, date_to = Today.AddDays(-1) });
        foreach (var d in new[] { adults, all }) await Get(c, $"{url}AuthorizedCommonDiscount/{d}/false");
        Assert.Equal("Adults,All", await Names(c, url + "SearchCommonDiscount?query=A"));
        // The 30-year-old gets both discounts. The 5-year-old fails the minimum age of 18 and gets
        // only All. Changing the last segment from 1 to 2 also drops Adults.
        Assert.Equal(("Adults,All", "All", "All"), (await Names(c, $"{by}{adult}/1/1"), await Names(c, $"{by}{child}/1/1"), await Names(c, $"{by}{adult}/1/2")));
        var covered = await Get(c, $"{url}GetExamsProfilesInCommonDiscount/{adults}/{adult}/1/1/true");
        // Iron keeps its own 30%. Glucose comes in through section 1 at 15, the same as
        // membership_percentage. Urea is excluded.
        Assert.Equal(("Iron,Glucose", "30,15", "Lipids"), (Column(covered.GetProperty("exams")), Numbers(covered.GetProperty("exams"), "percentage"), Column(covered.GetProperty("profiles"))));

        await Get(c, $"{url}AuthorizedCommonDiscount/{adults}/true");
        await Send(c, "DELETE", url + all);
        // After this authorization with true and the deletion of All, List still shows Adults, but
        // the search returns nothing.
        Assert.Equal(("Adults", ""), (await Names(c, url + "List"), await Names(c, url + "SearchCommonDiscount?query=A")));
    }

    [Fact]
    public async Task Special_discount_codes_apply_once()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        Rows(api, new WorkOrder { id_work_order = 5 });
        var (url, apply) = ("api/SpecialDiscount/", "api/SpecialDiscount/ApplySpecialDiscountWorkOrder");
        var first = await Post(c, url + "Create", new { percentage = 10 });
        // The second code expired yesterday.
        var late = await Post(c, url + "Create", new { percentage = 20, valid_until = Today.AddDays(-1) });
        var (id, code) = (Id(first, "id_special_discount"), Text(first, "code"));
        // A code that has not been authorized yet is reported as not authorized.
        Assert.Equal("Not authorized", Text(await Get(c, url + "ValidateCode/" + code), "message"));
        foreach (var d in new[] { first, late }) await Get(c, $"{url}AuthorizedSpecialDiscount/{Id(d, "id_special_discount")}");
        await Conflicts(c, apply, new { code = Text(late, "code"), id_work_order = 5 });
        Assert.Equal("10", Num(await Post(c, apply, new { code, id_work_order = 5 }), "percentage"));
        // The same code cannot be applied to the work order a second time.
        await Conflicts(c, apply, new { code, id_work_order = 5 });
        // Once the code has been used, changing its percentage is refused.
        await Fails(Conflict, c, "PUT", url + "Update", new { id_special_discount = id, percentage = 50 });
        await Send(c, "DELETE", $"{url}Delete/{id}");
        Assert.Equal("20", Numbers(await Get(c, url + "List"), "percentage"));
    }

    [Fact]
    public async Task Doctors_are_managed()
    {
        using var api = new KernelApi();
        var (c, url) = (await api.SignedIn(admin: false), "api/Doctors/");
        var ruiz = Id(await Post(c, url, new { name = "Ruiz", license = "L1", is_commercial_partner = true }), "id_doctor");
        var soto = Id(await Post(c, url, new { name = "Soto", license = "L2" }), "id_doctor");
        // A second doctor with license L1 is refused.
        await Conflicts(c, url, new { license = "L1" });
        await Put(c, url + "Update", new { id_doctor = soto, name = "Soto Paz", license = "L2", email = "s@x" });
        // The first filter keeps only commercial partners, the second matches a license, and the
        // third matches part of the new name.
        Assert.Equal(("Ruiz", "Soto Paz", "Soto Paz"), (await Data(c, url + "List?only_commercial_partner=true"), await Data(c, url + "List?search=L2"), await Names(c, url + "SearchDoctor?query=Pa")));
        await Send(c, "DELETE", url + ruiz);
        await Fails(NotFound, c, "GET", $"{url}FindDoctorId/{ruiz}");
    }

    [Fact]
    public async Task Patients_with_files_and_tax_data()
    {
        using var api = new KernelApi();
        var (c, site, url) = (await api.SignedIn(admin: false), api.CreateClient(), "api/Patient/");
        var ana = await Post(c, url, new { name = "Ana", birthday = Today.AddYears(-30), id_gender = 2, curp = "C1" });
        var (id, uuid) = (Id(ana, "id_patient"), Text(ana, "unique_uuid"));
        var leo = Id(await Post(c, url, new { name = "Leo", birthday = Today.AddYears(-5), id_gender = 1, curp = "C2" }), "id_patient");
        // A second patient with CURP C1 is refused.
        await Conflicts(c, url, new { curp = "C1" });
        await Put(c, url + "Update", new { id_patient = leo, name = "Leon", paternal_surname = "Paz", birthday = Today.AddYears(-5), id_gender = 1, curp = "C2" });
        // The patient is found by the new surname and by the full name "Leon Paz".
        Assert.Equal(("C2", "Leon"), (await Names(c, url + "SearchPatient?query=Paz", "curp"), await Data(c, url + "ListPatient?search=Leon Paz")));
        // Only Leo is 17 or younger with gender 1.
        Assert.Equal("Leon", Column(await Post(c, url + "FilterPatients", new { max_age = 17, id_gender = 1 })));

        await Form(c, "PUT", url + "UpdateShort", ("id_patient", $"{id}", null), ("phone", "555", null), ("file", "scan", "id.pdf"));
        await Put(c, url + "UpdateTaxInformation", new { id_patient = id, rfc = "DIAA9001" });
        // The unauthenticated client gets a patient only when the unique_uuid matches, otherwise
        // 404.
        await Fails(NotFound, site, "GET", $"{url}FindPatientId/{id}?unique_uuid=wrong");
        var found = await Get(site, $"{url}FindPatientId/{id}?unique_uuid={uuid}");
        // The file field holds a path to the stored upload, whose content is "scan".
        Assert.Equal(("555", "DIAA9001", "scan"), (Text(found, "phone"), Text(found, "rfc"), File.ReadAllText(Text(found, "file"))));

        await Send(c, "DELETE", url + leo);
        Assert.Equal("Ana", await Names(c, url + "List"));
    }
}
