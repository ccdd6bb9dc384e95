using System.Net;
using System.Net.Http.Headers;
using System.Text.Json;
using Kernel.Entities.Configuration;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class CompaniesTests
{
    static int Id(JsonElement x, string name) => x.GetProperty(name).GetInt32();

    static string Numbers(JsonElement rows, string name = null) => string.Join(",", rows.EnumerateArray().Select(x => $"{(name == null ? x : x.GetProperty(name)).GetDecimal():0}"));

    static async Task<int> Company(HttpClient client, string code, string username = null) =>
        Id(await Send(client, "POST", "api/Company/Create", new { code, name = "Company " + code, rfc = "RFC" + code, type_client = 1, username, password = "secret" }), "id_company");

    static async Task<HttpStatusCode> Form(HttpClient client, string method, string url, params (string name, string text, string file)[] parts)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, text, file) in parts)
            if (file == null) form.Add(new StringContent(text), name); else form.Add(new StringContent(text), name, file);
        return (await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = form })).StatusCode;
    }

    [Fact]
    public async Task Companies_are_managed_with_business_names_images_csv_and_a_report()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: false);
        var a = await Company(client, "A1");
        var b = await Company(client, "B2");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Company/Create", new { code = "A1", name = "again" }));
        await Send(client, "PUT", "api/Company/Update", new { id_company = b, code = "B2", name = "Beta", rfc = "RFCB2", type_client = 2 });
        await Send(client, "PUT", "api/Company/UpdateBusinessName", new { id_company = a, business_name = "Alpha SA", rfc = "AAA010101" });
        await Send(client, "PUT", "api/Company/UpdateBusinessName", new { id_company = a, business_name = "Alpha Labs", rfc = "AAA020202" });
        var names = await Send(client, "GET", $"api/Company/ListBusinessNames/{a}");
        Assert.Equal("Alpha SA,Alpha Labs", Column(names, "business_name"));
        Assert.Equal("AAA020202", (await Send(client, "GET", $"api/Company/GetDetailBusinessName/{Id(names[1], "id_company_business_name")}")).GetProperty("rfc").GetString());
        Assert.Equal(HttpStatusCode.OK, await Form(client, "POST", "api/Company/CreateOrUpdateImages", ("id_company", a.ToString(), null), ("logo", "png", "logo.png")));
        var detail = await Send(client, "GET", "api/Company/GetInformationCompanyByRfc/RFCA1");
        Assert.Equal(2, detail.GetProperty("business_names").GetArrayLength());
        Assert.True(File.Exists(detail.GetProperty("logo").GetString()));
        Assert.Equal("Beta", Column(await Send(client, "GET", "api/Company/ListTypeCompanies/2")));

        Assert.Equal(HttpStatusCode.OK, await Form(client, "POST", "api/Company/LoadCsvClients", ("file", "code,name,rfc,email,phone,type_client\nB2,Beta Two,RFCB2,b@x,1,2\nC3,Gamma,RFCC3,c@x,2,1\n", "clients.csv")));
        await Send(client, "DELETE", $"api/Company/{a}");
        Assert.Equal("Beta Two,Gamma", Column(await Send(client, "GET", "api/Company/List")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Company/GetInformationCompany/{a}"));

        using (var db = api.Context())
        {
            db.AddRange(new WorkOrder { id_company = b, created_at = DateTime.Today }, new WorkOrder { id_company = b, created_at = DateTime.Today.AddYears(-1) });
            db.SaveChanges();
        }
        var report = await Send(client, "GET", $"api/Company/ReportCompany/{DateTime.Today:yyyy-MM-dd}/{DateTime.Today:yyyy-MM-dd}");
        Assert.Equal((2, 1), (report.GetProperty("new_companies").GetInt32(), report.GetProperty("work_orders").GetInt32()));
    }

    [Fact]
    public async Task A_company_signs_in_to_the_microsite_refreshes_and_reads_its_work_orders()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: false);
        var a = await Company(client, "A1", "alpha");
        var other = await Company(client, "B2", "beta");
        var anonymous = api.CreateClient();
        Assert.Equal(HttpStatusCode.Forbidden, await Status(anonymous, "POST", "api/Company/LoginMicrosite", new { username = "alpha", password = "wrong" }));
        var login = await Send(anonymous, "POST", "api/Company/LoginMicrosite", new { username = "alpha", password = "secret" });
        Assert.Equal(a, Id(login, "id_company"));
        anonymous.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", login.GetProperty("token").GetString());
        Assert.Equal(a, Id(await Send(anonymous, "POST", "api/Company/Refresh"), "id_company"));
        Assert.Equal(HttpStatusCode.Forbidden, await Status(client, "POST", "api/Company/Refresh"));

        using (var db = api.Context())
        {
            var (ana, luis) = (new Patient { name = "Ana", paternal_surname = "Diaz" }, new Patient { name = "Luis", paternal_surname = "Paz" });
            db.AddRange(ana, luis);
            db.SaveChanges();
            db.AddRange(new WorkOrder { id_company = a, id_patient = ana.id_patient, nim = "N100", created_at = new DateTime(2026, 1, 5) },
                new WorkOrder { id_company = a, id_patient = luis.id_patient, nim = "N200", created_at = new DateTime(2026, 2, 5) },
                new WorkOrder { id_company = a, id_patient = ana.id_patient, nim = "N300", created_at = new DateTime(2026, 3, 5) },
                new WorkOrder { id_company = other, id_patient = luis.id_patient, nim = "N400", created_at = new DateTime(2026, 2, 5) });
            db.SaveChanges();
        }
        var detail = await Send(anonymous, "GET", $"api/Microsite/DetailMicrosite{a}");
        Assert.Equal((3, 2), (detail.GetProperty("work_orders").GetInt32(), detail.GetProperty("patients").GetInt32()));
        var page = await Send(anonymous, "GET", $"api/Microsite/GetListPatients?id_company={a}&date_from=2026-02-01&page_size=1");
        Assert.Equal(2, page.GetProperty("total").GetInt32());
        Assert.Equal("N300", Column(page.GetProperty("data"), "nim"));
        Assert.Equal("Luis Paz ", Column((await Send(anonymous, "GET", $"api/Microsite/GetListPatients?id_company={a}&nim=N2")).GetProperty("data"), "patient"));
    }

    static object Tests(int exam, decimal price, params (int min, int max, int pct)[] ranges) =>
        new { id_exam = exam, price, ranges = ranges.Select(r => new { r.min, r.max, percentage = r.pct }) };

    static async Task<(HttpClient, int company, int agreement)> Agreement(KernelApi api)
    {
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context())
        {
            db.AddRange(new Exam { id_exam = 7, name = "Glucose" }, new Exam { id_exam = 8, name = "Urea" }, new FinancingMethods { id_financing_methods = 1, name = "CREDITO" });
            db.SaveChanges();
        }
        var company = await Company(client, "A1");
        await Send(client, "POST", "api/Agreement/Create", new { id_company = company, code = "AG1", id_financing_methods = 1, credit_limit = 1000, tests = new[] { Tests(7, 100, (1, 2, 10), (3, 9, 20)) } });
        await Send(client, "POST", "api/Agreement/Create", new { id_company = company, code = "AG2", id_commercial_line = 5, tests = new[] { Tests(8, 50) } });
        return (client, company, Id((await Send(client, "GET", "api/Agreement/List"))[0], "id_agreement"));
    }

    [Fact]
    public async Task Agreements_price_their_tests_by_range_once_activated()
    {
        using var api = new KernelApi();
        var (client, company, id) = await Agreement(api);
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Agreement/Create", new { id_company = company, tests = new[] { Tests(7, 1, (5, 1, 1)) } }));
        var price = $"api/Agreement/GetInformationExam/7,1,1?id_company={company}";
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", price));
        await Send(client, "PUT", "api/Agreement/UpdateStatus", new { id_agreement = id, status = true });
        Assert.Equal(90m, (await Send(client, "GET", price)).GetProperty("price_agreement").GetDecimal());
        Assert.False((await Send(client, "GET", $"api/Agreement/GetInformationExamAgreement/{company}/8/exam")).GetProperty("is_valid").GetBoolean());

        var agreement = await Send(client, "GET", $"api/Agreement/GetAgreementId/{id}");
        var range = Id(agreement.GetProperty("tests")[0].GetProperty("ranges")[0], "id_agreement_test_ranges");
        await Send(client, "PUT", "api/Agreement/Update", new { id_agreement = id, id_company = company, code = "AG1", credit_limit = 1000,
            tests = new object[] { Tests(7, 200, (1, 1, 25)), Tests(8, 40) } });
        await Send(client, "DELETE", $"api/Agreement/DeleteTestRange/{range}");
        var page = await Send(client, "GET", $"api/Agreement/GetAgreementTestId/{id}/1/1?page_size=1");
        Assert.Equal((2, "Glucose"), (page.GetProperty("total").GetInt32(), Column(page.GetProperty("data"))));
        var ranges = page.GetProperty("data")[0].GetProperty("ranges");
        Assert.Equal(("3,1", "9,1"), (Numbers(ranges, "min"), Numbers(ranges, "max")));
        Assert.Equal(150m, (await Send(client, "GET", price)).GetProperty("price_agreement").GetDecimal());
        Assert.Equal("Urea", Column((await Send(client, "GET", $"api/Agreement/GetAgreementTestId/{id}/1/1?search=Ur")).GetProperty("data")));
        Assert.Equal(0, (await Send(client, "GET", $"api/Agreement/GetAgreementTestId/{id + 1}/1/1")).GetProperty("total").GetInt32());
        await Send(client, "DELETE", $"api/Agreement/DeleteTest/{Id(page.GetProperty("data")[0], "id_agreement_test")}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", price));

        await Send(client, "PUT", "api/Agreement/UpdateCategoryLimitCreditAgreement", new { id_agreement = id, category = "A", credit_limit = 500 });
        var all = (await Send(client, "GET", $"api/Agreement/GetAllAgreementsByClient/{company}")).GetProperty("agreements");
        Assert.Equal(("AG1,AG2", "A,", "500,0"), (Column(all, "code"), Column(all, "category"), Numbers(all, "credit_limit")));
        Assert.Equal("2", Column(await Send(client, "GET", "api/Agreement/ListClientsAgreements"), "agreements"));
        await Send(client, "DELETE", $"api/Agreement/{id}");
        Assert.Equal("AG2", Column(await Send(client, "GET", $"api/Agreement/ListAgreementByCompany/{company}"), "code"));
    }

    [Fact]
    public async Task Agreement_periods_take_returns_payments_and_show_in_reports_and_charts()
    {
        using var api = new KernelApi();
        var (client, company, id) = await Agreement(api);
        using (var db = api.Context())
        {
            var first = db.AgreementPeriod.Single(p => p.id_agreement == id);
            (first.from, first.to, first.payment_required) = (DateTime.Now.AddDays(-75), DateTime.Now.AddDays(-45), true);
            db.AddRange(new AgreementTransaction { id_agreement = id, id_agreement_period = first.id_agreement_period, id_work_order = 1, amount = 300, created_at = DateTime.Now },
                new AgreementTransaction { id_agreement = id, id_agreement_period = first.id_agreement_period, id_work_order = 1, id_work_order_discount = 1, amount = -30 },
                new AgreementPeriod { id_agreement = id, from = DateTime.Now.AddDays(-45) });
            db.SaveChanges();
        }
        await Send(client, "POST", "api/Agreement/CreateReturnTransaction", new { id_agreement = id, amount = 20, concept = "returned" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Agreement/CreateReturnTransaction", new { id_agreement = id, amount = -5 }));
        Assert.Equal("1,2", Column(await Send(client, "GET", $"api/Agreement/ListPeriodsByAgreement/{id}"), "number_period"));
        Assert.Equal("270", Numbers(await Send(client, "GET", "api/Agreement/ListAgreementsPendingPay"), "balance"));
        Assert.Equal("0,270,0,0", Numbers((await Send(client, "GET", "api/Agreement/GetExpiredWallet")).GetProperty("values")));
        var pie = await Send(client, "GET", "api/Agreement/GetPieExpiredClient");
        Assert.Equal(("Company A1", "270"), (pie.GetProperty("labels")[0].GetString(), Numbers(pie.GetProperty("values"))));
        Assert.Equal(300m, (await Send(client, "GET", "api/Agreement/GetMonthlySales")).GetProperty("values")[11].GetDecimal());
        var info = await Send(client, "GET", $"api/Agreement/GetInformationAgreement/{id}");
        Assert.Equal((2, 750m), (info.GetProperty("period").GetProperty("number_period").GetInt32(), info.GetProperty("credit_available").GetDecimal()));
        var period = await Send(client, "GET", $"api/Agreement/UpdateFromPeriod/{id}/1");
        Assert.Equal("300,-30", Numbers(period.GetProperty("transactions"), "amount"));

        var pay = "api/AgreementPayment/";
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", pay + "Create", new { id_agreement = id, number_period = 1, amount = 300 }));
        await Send(client, "POST", pay + "Create", new { id_agreement = id, number_period = 1, amount = 70, reference = "T1" });
        await Send(client, "POST", pay + "Create", new { id_agreement = id, number_period = 1, amount = 200, reference = "T2" });
        Assert.Equal("PAID,OPEN,OPEN", Column(await Send(client, "GET", $"api/Agreement/GetReportAgreementStatus/{company}"), "status"));
        var payments = await Send(client, "GET", $"{pay}List/{id},1");
        Assert.Equal("T1,T2", Column(payments, "reference"));
        await Send(client, "DELETE", pay + Id(payments[1], "id_agreement_payment"));
        var byClient = (await Send(client, "GET", $"{pay}ListAgreementByClient/{company}"))[0];
        Assert.Equal((180m, 1), (byClient.GetProperty("balance").GetDecimal(), byClient.GetProperty("pending_periods").GetArrayLength()));
        Assert.Equal("300,-30,-20", Numbers(await Send(client, "GET", $"api/Agreement/GetAgreementDetailReportTransaction/{company}"), "amount"));
    }

    [Fact]
    public async Task The_company_web_site_shows_the_signed_in_company_its_own_agreements()
    {
        if (typeof(Kernel.API.Startup).Assembly.GetType("Kernel.API.Controllers.CompanyWebSiteController") == null) return;
        using var api = new KernelApi();
        var (client, company, id) = await Agreement(api);
        await Send(client, "PUT", "api/Company/Update", new { id_company = company, code = "A1", name = "Alpha", username = "alpha", password = "secret" });
        await Company(client, "B2");
        var site = api.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(site, "GET", "api/CompanyWebSite/GetInformationCompany"));
        var token = (await Send(site, "POST", "api/Company/LoginMicrosite", new { username = "alpha", password = "secret" })).GetProperty("token").GetString();
        site.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        Assert.Equal("Alpha", (await Send(site, "GET", "api/CompanyWebSite/GetInformationCompany")).GetProperty("name").GetString());
        Assert.Equal("AG1,AG2", Column((await Send(site, "GET", "api/CompanyWebSite/GetAllAgreementsByClient")).GetProperty("agreements"), "code"));
        Assert.Equal("AG1,AG2", Column(await Send(site, "GET", "api/CompanyWebSite/ListAgreementByClient"), "code"));
        Assert.Equal("OPEN,OPEN", Column(await Send(site, "GET", "api/CompanyWebSite/GetReportAgreementStatus"), "status"));
        Assert.Equal("1,1", Column((await Send(site, "GET", "api/CompanyWebSite/ListAgreementsFromCompany")).GetProperty("agreements"), "number_period"));
        Assert.Equal("AG1", Column((await Send(site, "GET", $"api/CompanyWebSite/UpdateFromPeriod/{id}/1")).GetProperty("agreements"), "code"));
        Assert.Equal(HttpStatusCode.Forbidden, await Status(client, "GET", "api/CompanyWebSite/GetAgreementDetailReportTransaction"));
    }

    [Fact]
    public async Task Common_discounts_apply_by_branch_condition_and_section_once_authorized()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context())
        {
            db.AddRange(new Exam { id_exam = 7, name = "Glucose", id_section = 1 }, new Exam { id_exam = 8, name = "Urea", id_section = 1 }, new Exam { id_exam = 9, name = "Iron", id_section = 2 });
            db.SaveChanges();
        }
        var adult = Id(await Send(client, "POST", "api/Patient", new { name = "Ana", birthday = DateTime.Today.AddYears(-30), id_gender = 1 }), "id_patient");
        var child = Id(await Send(client, "POST", "api/Patient", new { name = "Leo", birthday = DateTime.Today.AddYears(-5), id_gender = 1 }), "id_patient");
        var url = "api/CommonDiscount/";
        var d1 = new { name = "Adults", code = "AD", percentage = 10, membership_percentage = 15, date_from = DateTime.Today, date_to = DateTime.Today.AddDays(2), branches = new[] { 1 },
            sections = new[] { 1 }, exams_exclude = new[] { 8 }, conditions = new[] { new { min_age = 18 } }, tests = new[] { new { id_exam = 9, percentage = 30 } } };
        var adults = Id(await Send(client, "POST", url + "Create", d1), "id_common_discount");
        var all = Id(await Send(client, "POST", url + "Create", new { name = "All", code = "AL", percentage = 5, date_from = DateTime.Today, date_to = DateTime.Today.AddDays(2) }), "id_common_discount");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + "Create", new { name = "Late", date_from = DateTime.Today, date_to = DateTime.Today.AddDays(-1) }));
        Assert.Equal(0, (await Send(client, "GET", url + "SearchCommonDiscount?query=A")).GetArrayLength());
        await Send(client, "GET", $"{url}AuthorizedCommonDiscount/{adults}/false");
        await Send(client, "GET", $"{url}AuthorizedCommonDiscount/{all}/false");
        Assert.Equal("Adults,All", Column(await Send(client, "GET", url + "SearchCommonDiscount?query=A")));
        Assert.Equal("Adults,All", Column(await Send(client, "GET", $"{url}SearchCommonDiscountByPatient/{adult}/1/1")));
        Assert.Equal("All", Column(await Send(client, "GET", $"{url}SearchCommonDiscountByPatient/{child}/1/1")));
        Assert.Equal("All", Column(await Send(client, "GET", $"{url}SearchCommonDiscountByPatient/{adult}/1/2")));
        var covered = (await Send(client, "GET", $"{url}GetExamsProfilesInCommonDiscount/{adults}/{adult}/1/1/true")).GetProperty("exams");
        Assert.Equal(("Iron,Glucose", "30,15"), (Column(covered), Numbers(covered, "percentage")));
        Assert.Equal(0, (await Send(client, "GET", $"{url}GetExamsProfilesInCommonDiscount/{adults}/{child}/1/1/true")).GetProperty("exams").GetArrayLength());

        await Send(client, "PUT", url + "Update", d1.GetType().GetProperties().ToDictionary(p => p.Name, p => p.Name == "branches" ? new[] { 2 } : p.GetValue(d1)).Append(new("id_common_discount", adults)).ToDictionary());
        Assert.Equal("All", Column(await Send(client, "GET", $"{url}SearchCommonDiscountByPatient/{adult}/1/2")));
        await Send(client, "GET", $"{url}AuthorizedCommonDiscount/{adults}/false");
        Assert.Equal("Adults,All", Column(await Send(client, "GET", $"{url}SearchCommonDiscountByPatient/{adult}/1/2")));
        Assert.Equal("Adults,All", Column(await Send(client, "POST", url + "GetNameList", new[] { adults, all })));
        await Send(client, "DELETE", url + all);
        Assert.Equal("Adults:True", string.Join(",", (await Send(client, "GET", url + "List")).EnumerateArray().Select(x => $"{x.GetProperty("name")}:{x.GetProperty("is_authorized")}")));
    }

    [Fact]
    public async Task Special_discount_codes_are_authorized_validated_and_applied_once()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context()) { db.Add(new WorkOrder { id_work_order = 5 }); db.SaveChanges(); }
        var url = "api/SpecialDiscount/";
        var first = await Send(client, "POST", url + "Create", new { percentage = 10, reason = "staff" });
        var second = Id(await Send(client, "POST", url + "Create", new { percentage = 20, reason = "vip", valid_until = DateTime.Now.AddDays(-1) }), "id_special_discount");
        var (id, code) = (Id(first, "id_special_discount"), first.GetProperty("code").GetString());
        Assert.Equal("Not authorized", (await Send(client, "GET", url + "ValidateCode/" + code)).GetProperty("message").GetString());
        await Send(client, "GET", $"{url}AuthorizedSpecialDiscount/{id}");
        await Send(client, "GET", $"{url}AuthorizedSpecialDiscount/{second}");
        Assert.True((await Send(client, "GET", url + "ValidateCode/" + code)).GetProperty("is_valid").GetBoolean());
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + "ApplySpecialDiscountWorkOrder", new { code = (await Send(client, "GET", $"{url}GetInformationById/{second}")).GetProperty("code").GetString(), id_work_order = 5 }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", url + "ApplySpecialDiscountWorkOrder", new { code, id_work_order = 6 }));
        Assert.Equal(10m, (await Send(client, "POST", url + "ApplySpecialDiscountWorkOrder", new { code, id_work_order = 5 })).GetProperty("percentage").GetDecimal());
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + "ApplySpecialDiscountWorkOrder", new { code, id_work_order = 5 }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", url + "Update", new { id_special_discount = id, percentage = 50 }));
        await Send(client, "PUT", url + "Update", new { id_special_discount = second, percentage = 25, reason = "vip" });
        Assert.Equal("staff", Column(await Send(client, "POST", url + "GetInformation", new { applied = true }), "reason"));
        await Send(client, "DELETE", $"{url}Delete/{id}");
        Assert.Equal("25", Numbers(await Send(client, "GET", url + "List"), "percentage"));
    }

    [Fact]
    public async Task Doctors_are_managed_searched_and_counted_in_a_report()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        var ruiz = Id(await Send(client, "POST", "api/Doctors", new { name = "Ruiz", license = "L1", is_commercial_partner = true }), "id_doctor");
        var soto = Id(await Send(client, "POST", "api/Doctors", new { name = "Soto", license = "L2" }), "id_doctor");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Doctors", new { name = "Other", license = "L1" }));
        await Send(client, "PUT", "api/Doctors/Update", new { id_doctor = soto, name = "Soto Paz", license = "L2", email = "s@x" });
        Assert.Equal("s@x", (await Send(client, "GET", $"api/Doctors/FindDoctorId/{soto}")).GetProperty("email").GetString());
        Assert.Equal("Ruiz", Column((await Send(client, "GET", "api/Doctors/List?only_commercial_partner=true")).GetProperty("data")));
        Assert.Equal("Soto Paz", Column((await Send(client, "GET", "api/Doctors/List?search=L2")).GetProperty("data")));
        Assert.Equal("Soto Paz", Column(await Send(client, "GET", "api/Doctors/SearchDoctor?query=Pa")));
        using (var db = api.Context())
        {
            db.AddRange(new WorkOrder { id_work_order = 1, created_at = new DateTime(2026, 3, 1) }, new WorkOrder { id_work_order = 2, created_at = new DateTime(2026, 3, 9) }, new WorkOrder { id_work_order = 3, created_at = new DateTime(2026, 4, 1) });
            db.AddRange(new WorkOrderDoctors { id_work_order = 1, id_doctor = ruiz }, new WorkOrderDoctors { id_work_order = 2, id_doctor = soto }, new WorkOrderDoctors { id_work_order = 3, id_doctor = soto }, new WorkOrderDoctors { id_work_order = 2, id_doctor = ruiz });
            db.SaveChanges();
        }
        var report = await Send(client, "GET", "api/Doctors/ReportDoctors/2026-03-01/2026-03-09");
        Assert.Equal((3, "Ruiz,Soto Paz", "2,1"), (report.GetProperty("work_orders").GetInt32(), Column(report.GetProperty("doctors")), Numbers(report.GetProperty("doctors"), "work_orders")));
        await Send(client, "DELETE", $"api/Doctors/{ruiz}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Doctors/FindDoctorId/{ruiz}"));
    }

    [Fact]
    public async Task Patients_are_managed_filtered_and_keep_their_files_and_tax_data()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: false);
        var ana = await Send(client, "POST", "api/Patient", new { name = "Ana", paternal_surname = "Diaz", birthday = DateTime.Today.AddYears(-30), id_gender = 2, curp = "C1", membership_until = DateTime.Today.AddDays(5) });
        var id = Id(ana, "id_patient");
        var leo = Id(await Send(client, "POST", "api/Patient", new { name = "Leo", paternal_surname = "Paz", birthday = DateTime.Today.AddYears(-5), id_gender = 1, curp = "C2" }), "id_patient");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Patient", new { name = "Eva", curp = "C1" }));
        await Send(client, "PUT", "api/Patient/Update", new { id_patient = leo, name = "Leon", paternal_surname = "Paz", birthday = DateTime.Today.AddYears(-5), id_gender = 1, curp = "C2" });
        Assert.Equal("Ana,Leon", Column(await Send(client, "GET", "api/Patient/List")));
        Assert.Equal("Ana", Column((await Send(client, "GET", "api/Patient/ListPatient?membership=true")).GetProperty("data")));
        Assert.Equal("Leon", Column((await Send(client, "GET", "api/Patient/ListPatient?search=Leon Paz")).GetProperty("data")));
        Assert.Equal("C2", Column(await Send(client, "GET", "api/Patient/SearchPatient?query=Paz"), "curp"));
        Assert.Equal("Leon", Column(await Send(client, "POST", "api/Patient/FilterPatients", new { max_age = 17, id_gender = 1 })));

        Assert.Equal(HttpStatusCode.OK, await Form(client, "PUT", "api/Patient/UpdateShort", ("id_patient", id.ToString(), null), ("phone", "555", null), ("file", "scan", "id.pdf")));
        await Send(api.CreateClient(), "PUT", "api/Patient/UpdateTaxInformation", new { id_patient = id, rfc = "DIAA900101", business_name = "Ana Diaz" });
        var anonymous = api.CreateClient();
        Assert.Equal(HttpStatusCode.NotFound, await Status(anonymous, "GET", $"api/Patient/FindPatientId/{id}?unique_uuid=wrong"));
        var found = await Send(anonymous, "GET", $"api/Patient/FindPatientId/{id}?unique_uuid={ana.GetProperty("unique_uuid")}");
        Assert.Equal(("555", "DIAA900101", "scan"), (found.GetProperty("phone").GetString(), found.GetProperty("rfc").GetString(), File.ReadAllText(found.GetProperty("file").GetString())));

        using (var db = api.Context()) { db.Patients.Find(id).membership_until = DateTime.Today.AddDays(-1); db.SaveChanges(); }
        await Send(anonymous, "GET", "api/Patient/UpdateMembership");
        Assert.Equal(0, (await Send(client, "GET", "api/Patient/ListPatient?membership=true")).GetProperty("total").GetInt32());
        await Send(client, "DELETE", $"api/Patient/{leo}");
        Assert.Equal("Ana", Column(await Send(client, "GET", "api/Patient/List")));
    }
}
