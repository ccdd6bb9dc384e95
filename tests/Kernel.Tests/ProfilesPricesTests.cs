using System.Net;
using System.Text.Json;
using ClosedXML.Excel;
using Kernel.Entities.Configuration;
using Kernel.Entities.Models.Security;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class ProfilesPricesTests
{
    // An admin client and three exams: glucose and cholesterol in section 1, hemoglobin in section 2.
    private static async Task<(HttpClient, int[])> Start(KernelApi api)
    {
        var client = await api.SignedIn(admin: true);
        using var db = api.Context();
        var exams = new[] { ("GLU", "glucose", 1), ("CHO", "cholesterol", 1), ("HB", "hemoglobin", 2) }.Select(x => new Exam { code = x.Item1, name = x.Item2, id_section = x.Item3 }).ToArray();
        db.Exams.AddRange(exams);
        db.SaveChanges();
        return (client, exams.Select(x => x.id_exam).ToArray());
    }

    private static int Id(JsonElement row, string name) => row.GetProperty(name).GetInt32();

    private static decimal?[] Decimals(JsonElement rows, string name) => rows.EnumerateArray().Select(x => x.GetProperty(name) is { ValueKind: JsonValueKind.Number } v ? v.GetDecimal() : (decimal?)null).ToArray();

    private static async Task<int> Rate(HttpClient client, string name, bool is_default = false, int id_type_rate = 0)
    {
        await Send(client, "POST", "api/Rate/Create", new { name, is_default, id_type_rate });
        return (await Send(client, "GET", "api/Rate/List")).EnumerateArray().Where(x => x.GetProperty("name").GetString() == name).Select(x => Id(x, "id_rate")).Single();
    }

    private static Task<HttpResponseMessage> Upload(HttpClient client, string url, string csv) =>
        client.PostAsync(url, new MultipartFormDataContent { { new StringContent(csv), "file", "data.csv" } });

    [Fact]
    public async Task Exam_methods_are_linked_to_exams_and_machines_with_one_default()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        using (var db = api.Context())
        {
            db.Methods.AddRange(new Method { name = "enzymatic" }, new Method { name = "colorimetric" });
            db.SaveChanges();
        }
        var a = Id(await Send(client, "POST", "api/ExamMethods", new { id_exam = e[0], id_method = 1 }), "id_exam_method");
        var b = Id(await Send(client, "POST", "api/ExamMethods", new { id_exam = e[0], id_method = 2 }), "id_exam_method");
        await Send(client, "POST", "api/ExamMethods", new { id_exam = e[1], id_method = 1 });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/ExamMethods", new { id_exam = e[0], id_method = 2 }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/ExamMethods", new { id_exam = 999, id_method = 2 }));
        await Send(client, "GET", $"api/ExamMethods/ChangeDefaultMethod/{b}");
        var methods = await Send(client, "GET", $"api/ExamMethods/MethodsFromExam/{e[0]}");
        Assert.Equal("enzymatic,colorimetric", Column(methods, "method"));
        Assert.Equal("False,True", Column(methods, "is_active"));

        var link = await Send(client, "POST", "api/ExamMethods/AddExamMethodMachine", new { id_exam_method = b, id_machine_model = 7 });
        await Send(client, "PUT", "api/ExamMethods/UpdateExamMethodMachine", new { id_exam_method_machine_model = Id(link, "id_exam_method_machine_model"), id_exam_method = b, id_machine_model = 8 });
        using (var db = api.Context())
            Assert.Equal(8, db.ExamMethodMachineModel.Single().id_machine_model);
        await Send(client, "DELETE", $"api/ExamMethods/{a}");
        Assert.Equal("glucose,cholesterol", Column(await Send(client, "GET", "api/ExamMethods"), "exam"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/ExamMethods/{a}"));
    }

    [Fact]
    public async Task Indications_are_managed_searched_and_updated_from_csv()
    {
        using var api = new KernelApi();
        var (client, _) = await Start(api);
        var url = "api/ExamIndication/";
        await Send(client, "POST", url + "Create", new { name = "fasting 8 h" });
        await Send(client, "POST", url + "Create", new { name = "morning urine" });
        Assert.Equal(HttpStatusCode.BadRequest, await Status(client, "POST", url + "Create", new { }));
        var ids = (await Send(client, "GET", url + "List")).EnumerateArray().Select(x => Id(x, "id_exam_indication")).ToArray();
        await Send(client, "PUT", url + "Update", new { id_exam_indication = ids[0], name = "fasting 12 h" });
        Assert.Equal("fasting 12 h", Column(await Send(client, "GET", url + "SearchIndications?query=fasting")));
        Assert.Equal("morning urine", (await Send(client, "GET", url + $"FindIndicationId/{ids[1]}")).GetProperty("name").GetString());
        await Send(client, "DELETE", url + $"Delete/{ids[1]}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", url + $"FindIndicationId/{ids[1]}"));

        Assert.True((await Upload(client, url + "MassiveUpdate", $"id,name\n{ids[0]},fasting 10 h\n,no exercise\n")).IsSuccessStatusCode);
        Assert.Equal("fasting 10 h,no exercise", Column(await Send(client, "GET", url + "List")));
        Assert.Equal(HttpStatusCode.NotFound, (await Upload(client, url + "MassiveUpdate", "99,unknown\n")).StatusCode);
    }

    [Fact]
    public async Task Production_costs_add_up_against_the_price_in_a_rate()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        var url = "api/ExamProductionCost/";
        await Send(client, "POST", url + "Create", new { id_exam = e[0], concept = "reagent", cost = 30 });
        await Send(client, "POST", url + "Create", new { id_exam = e[0], concept = "labour", cost = 20 });
        await Send(client, "POST", url + "Create", new { id_exam = e[0], concept = "tube", cost = 5 });
        await Send(client, "POST", url + "Create", new { id_exam = e[1], concept = "reagent", cost = 10 });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", url + "Create", new { id_exam = 999, concept = "reagent", cost = 1 }));
        var ids = (await Send(client, "GET", url + $"List/{e[0]}")).EnumerateArray().Select(x => Id(x, "id_exam_production_cost")).ToArray();
        Assert.Equal(25, (await Send(client, "PUT", url + "Update", new { id_exam_production_cost = ids[1], id_exam = e[0], concept = "labour", cost = 25 })).GetProperty("cost").GetDecimal());
        Assert.Equal("tube", (await Send(client, "DELETE", url + ids[2])).GetProperty("concept").GetString());
        Assert.Equal("reagent,labour", Column(await Send(client, "GET", url + $"List/{e[0]}"), "concept"));

        var rate = await Rate(client, "public");
        await Send(client, "POST", "api/ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam = e[0], price = 100 });
        await Send(client, "POST", "api/ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam = e[0], price = 80 });
        await Send(client, "POST", "api/ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam = e[1], price = 50 });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/ExamPriceCost/CreateOrUpdate", new { id_rate = 999, id_exam = e[1], price = 50 }));
        var page = await Send(client, "GET", $"api/ExamPriceCost/List/{rate}?id_section=1&page=1&page_size=10");
        Assert.Equal("cholesterol,glucose", Column(page.GetProperty("data")));
        Assert.Equal(new decimal?[] { 40, 25 }, Decimals(page.GetProperty("data"), "profit"));
        Assert.Equal(new decimal?[] { null }, Decimals((await Send(client, "GET", $"api/ExamPriceCost/List/{rate}?search=hemo")).GetProperty("data"), "price"));
    }

    [Fact]
    public async Task Processes_are_kept_for_sections_and_exams()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        foreach (var (name, reception) in new[] { ("centrifuge", true), ("aliquot", false), ("freeze", false) })
            await Send(client, "POST", "api/Processes", new { name, enable_reception = reception });
        Assert.Equal(HttpStatusCode.BadRequest, await Status(client, "POST", "api/Processes", new { }));
        var p = (await Send(client, "GET", "api/Processes/List")).EnumerateArray().Select(x => Id(x, "id_process")).ToArray();
        await Send(client, "PUT", "api/Processes/Update", new { id_process = p[1], name = "split" });
        await Send(client, "DELETE", $"api/Processes/{p[2]}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Processes/{p[2]}"));
        Assert.Equal("centrifuge,split", Column(await Send(client, "GET", "api/Processes/List")));

        await Send(client, "POST", "api/Processes/SaveProccesInSection", new { id_section = 1, processes = new[] { p[0], p[1] } });
        Assert.Equal("centrifuge", Column(await Send(client, "GET", "api/Processes/GetProccessInSection/1/true")));
        Assert.Equal("centrifuge,split", Column(await Send(client, "GET", "api/Processes/GetProccessInSection/1/false")));
        await Send(client, "POST", "api/Processes/SaveOrUpdateProccesesInExam", new { id_exam = e[0], processes = new[] { p[1] } });
        await Send(client, "POST", "api/Processes/SaveOrUpdateProccesesInExam", new { id_exam = e[0], processes = new[] { p[0] } });
        Assert.Equal("centrifuge", Column(await Send(client, "GET", $"api/Processes/GetProccessInExam/{e[0]}")));

        using (var db = api.Context())
        {
            db.UserSections.Add(new UserSection { id_user = db.Users.Single().id_user, id_section = 1 });
            db.SaveChanges();
        }
        Assert.Single((await Send(client, "GET", "api/Processes/GetUsersFromSection/1")).EnumerateArray());
        Assert.Empty((await Send(client, "GET", "api/Processes/GetUsersFromSection/2")).EnumerateArray());
    }

    [Fact]
    public async Task Profiles_group_exams_and_are_searched()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        var lip = Id(await Send(client, "POST", "api/Profiles", new { code = "LIP", name = "lipid panel", exams = new[] { e[0], e[1] } }), "id_profile");
        var hem = Id(await Send(client, "POST", "api/Profiles", new { code = "HEM", name = "blood count", exams = new[] { e[2] } }), "id_profile");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Profiles", new { code = "LIP", name = "again" }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Profiles", new { code = "NEW", name = "new", exams = new[] { 999 } }));
        await Send(client, "PUT", "api/Profiles", new { id_profile = lip, code = "LIP", name = "lipids", exams = new[] { e[2] } });
        var exams = (await Send(client, "GET", $"api/Profiles/ListDetailProfile/{lip}")).GetProperty("exams");
        Assert.Equal("glucose,cholesterol,hemoglobin", Column(exams));
        var pe = Id(exams[2], "id_profile_exam");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Profiles/Delete/{hem},{pe}"));
        await Send(client, "DELETE", $"api/Profiles/Delete/{lip},{pe}");
        Assert.Equal("glucose,cholesterol", Column((await Send(client, "GET", $"api/Profiles/FindProfileExamFromIdType/{lip}/profile")).GetProperty("exams")));
        Assert.Equal("glucose", (await Send(client, "GET", $"api/Profiles/FindProfileExamFromIdType/{e[0]}/exam")).GetProperty("name").GetString());

        Assert.Equal("profile,exam", Column(await Send(client, "GET", "api/Profiles/SearchProfileExam?query=lo"), "tipo"));
        await Send(client, "POST", "api/Price/Create", new { id_rate = await Rate(client, "public"), id_profile = hem, price = 90 });
        Assert.Equal("blood count", Column(await Send(client, "GET", "api/Profiles/SearchProfileExam?query=lo&isWorkOrder=true")));
        Assert.Equal("HEM,HB", Column(await Send(client, "GET", "api/Profiles/SearchCodeProfileExam?query=H"), "code"));
        Assert.Equal("lipids", Column(await Send(client, "GET", "api/Profiles/SearchProfile?query=lip")));
        Assert.Equal("[\"hemoglobin\"]", (await Send(client, "GET", "api/Profiles/ListProfileSupplies?query=blood"))[0].GetProperty("exams").GetRawText());
        await Send(client, "DELETE", $"api/Profiles/{hem}");
        Assert.Equal("lipids", Column(await Send(client, "GET", "api/Profiles")));
    }

    [Fact]
    public async Task Profiles_are_priced_by_rate_and_imported_from_csv()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        var lip = Id(await Send(client, "POST", "api/Profiles", new { code = "LIP", name = "lipid panel", exams = new[] { e[0] } }), "id_profile");
        var hem = Id(await Send(client, "POST", "api/Profiles", new { code = "HEM", name = "blood count" }), "id_profile");
        var (general, agreed) = (await Rate(client, "public", true), await Rate(client, "company"));
        await Send(client, "POST", "api/Price/Create", new { id_rate = general, id_profile = lip, price = 300 });
        await Send(client, "POST", "api/Price/Create", new { id_rate = agreed, id_profile = lip, price = 250 });
        var company = new Company { id_rate = agreed };
        using (var db = api.Context())
        {
            db.Company.Add(company);
            db.Analytes.Add(new Analyte { id_exam = e[0], decimals = 2 });
            db.SaveChanges();
        }
        Assert.Equal(250, (await Send(client, "GET", $"api/Profiles/FindProfileId/{lip},1,1,1,{company.id_company},0")).GetProperty("price").GetDecimal());
        Assert.Equal(300, (await Send(client, "GET", $"api/Profiles/FindProfileIdMicro/{lip},1,1,1,0")).GetProperty("price").GetDecimal());
        Assert.Equal(JsonValueKind.Undefined, (await Send(client, "GET", $"api/Profiles/FindProfileIdMicro/{hem},1,1,1,0")).ValueKind);
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Profiles/FindProfileIdMicro/{hem},1,1,1,0?validation_strict=true"));
        Assert.Equal("public,company", Column(await Send(client, "GET", $"api/Profiles/getPriceFromRates/{lip}"), "rate"));
        Assert.Equal("3.14", await client.GetStringAsync("api/Profiles/RecorteCadena/3.14159/1"));
        Assert.Equal("positive", await client.GetStringAsync("api/Profiles/RecorteCadena/positive/1"));

        Assert.Equal(HttpStatusCode.NotFound, (await Upload(client, "api/Profiles/UploadProfilesCsv", "code,name,exam\nURI,urinalysis,ZZZ\n")).StatusCode);
        Assert.True((await Upload(client, "api/Profiles/UploadProfilesCsv", "code,name,exam\nURI,urinalysis,GLU\nURI,urinalysis,CHO\nLIP,lipids,HB\n")).IsSuccessStatusCode);
        var profiles = await Send(client, "GET", "api/Profiles");
        Assert.Equal("lipids,blood count,urinalysis", Column(profiles));
        Assert.Equal("glucose,hemoglobin", Column((await Send(client, "GET", $"api/Profiles/ListDetailProfile/{lip}")).GetProperty("exams")));
        Assert.Equal("glucose,cholesterol", Column((await Send(client, "GET", $"api/Profiles/ListDetailProfile/{Id(profiles[2], "id_profile")}")).GetProperty("exams")));
    }

    [Fact]
    public async Task Rates_hold_prices_and_export_to_excel()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        using (var db = api.Context())
        {
            db.TypeRates.Add(new TypeRates { name = "general" });
            db.SaveChanges();
        }
        var (rate, other) = (await Rate(client, "public", id_type_rate: 1), await Rate(client, "staff"));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Rate/Create", new { name = "staff" }));
        await Send(client, "POST", "api/Price/Create", new { id_rate = rate, id_exam = e[0], price = 80, delivery_time = 24 });
        await Send(client, "POST", "api/Price/Create", new { id_rate = rate, id_exam = e[1], price = 50, delivery_time = 48 });
        await Send(client, "POST", "api/Price/Create", new { id_rate = other, id_exam = e[1], price = 45, delivery_time = 24 });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Price/Create", new { id_rate = rate, id_exam = e[0], price = 70 }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Price/Create", new { id_rate = rate, price = 70 }));
        var page = await Send(client, "GET", $"api/Price/List/{rate}?page=1&page_size=1");
        Assert.Equal((2, "cholesterol"), (page.GetProperty("total").GetInt32(), Column(page.GetProperty("data"))));
        var glucose = Id((await Send(client, "GET", $"api/Price/List/{rate}?search=glu")).GetProperty("data")[0], "id_price");
        await Send(client, "PUT", "api/Price/Update", new { id_price = glucose, id_rate = rate, id_exam = e[0], price = 90, delivery_time = 24 });
        Assert.Equal(new decimal?[] { 50, 90, null }, Decimals((await Send(client, "GET", $"api/Price/ListPrice/{rate}")).GetProperty("data"), "price"));
        Assert.Equal("24 h,48 h", Column(await Send(client, "GET", "api/Price/GetTimes"), "label"));

        var found = await Send(client, "GET", $"api/Rate/GetRateId/{rate}");
        Assert.Equal(("general", 2), (found.GetProperty("type_rate").GetString(), found.GetProperty("prices").GetInt32()));
        var response = await client.GetAsync($"api/Rate/CreateExcelRate/{rate}");
        using (var book = new XLWorkbook(await response.Content.ReadAsStreamAsync()))
        {
            var sheet = book.Worksheet(1);
            Assert.Equal(("public", "cholesterol", 90m), (sheet.Cell(1, 1).GetString(), sheet.Cell(3, 2).GetString(), sheet.Cell(4, 3).GetValue<decimal>()));
        }
        await Send(client, "DELETE", $"api/Price/{glucose}");
        await Send(client, "PUT", "api/Rate", new { id_rate = rate, name = "general public", id_type_rate = 1 });
        await Send(client, "DELETE", $"api/Rate/{other}");
        Assert.Equal("general public", Column(await Send(client, "GET", "api/Rate/List")));
        Assert.Equal("cholesterol", Column((await Send(client, "GET", $"api/Price/List/{rate}")).GetProperty("data")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Rate/GetRateId/{other}"));
    }

    [Fact]
    public async Task Profit_percentages_are_set_per_branch_and_test_and_measured_against_prices()
    {
        using var api = new KernelApi();
        var (client, e) = await Start(api);
        var north = new Branch { name = "north" };
        var test = new AgreementTest { id_exam = e[0], AgreementTestRanges = new() { new AgreementTestRange { percentage = 20 } } };
        using (var db = api.Context())
        {
            db.Branch.AddRange(north, new Branch { name = "south" });
            db.Agreements.Add(new Agreement { status = true, AgreementTests = new() { test } });
            db.SaveChanges();
        }
        await Send(client, "POST", "api/ProfitPercentage/Create", new { percentage = 30 });
        await Send(client, "POST", "api/ProfitPercentage/Create", new { id_branch = north.id_branch, percentage = 40 });
        var all = await Send(client, "POST", "api/ProfitPercentage/Create", new { id_branch = north.id_branch, percentage = 45 });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/ProfitPercentage/Create", new { id_branch = 999, percentage = 1 }));
        Assert.Equal(all.GetRawText(), (await Send(client, "GET", "api/ProfitPercentage/List")).GetRawText());
        Assert.Equal((30m, "north", 45m), (all.GetProperty("percentage").GetDecimal(), Column(all.GetProperty("branches"), "branch"), all.GetProperty("branches")[0].GetProperty("percentage").GetDecimal()));

        await Send(client, "POST", "api/ProfitTestPercentage/Create", new { id_exam = e[0], percentage = 50 });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/ProfitTestPercentage/Create", new { id_exam = 999, percentage = 50 }));
        Assert.Equal("glucose", Column(await Send(client, "GET", "api/ProfitTestPercentage/List")));
        var rate = await Rate(client, "public");
        foreach (var (exam, price, cost) in new[] { (e[0], 100, 40), (e[1], 40, 20) })
        {
            await Send(client, "POST", "api/ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam = exam, price });
            await Send(client, "POST", "api/ExamProductionCost/Create", new { id_exam = exam, concept = "reagent", cost });
        }
        var detail = await Send(client, "GET", $"api/ProfitTestPercentage/ListDetailPercentageTest?id_rate={rate}&id_section=1");
        Assert.Equal("cholesterol,glucose", Column(detail));
        Assert.Equal(new decimal?[] { 50, 60 }, Decimals(detail, "profit_percentage"));
        Assert.Equal(new decimal?[] { 30, 50 }, Decimals(detail, "percentage"));
        Assert.Equal(new decimal?[] { 26, 60 }, Decimals(detail, "suggested_price"));
        var agreements = await Send(client, "GET", $"api/ProfitTestPercentage/ListDetailPercentageAgreement?id_rate={rate}");
        Assert.Equal((80m, 50m), (agreements[0].GetProperty("agreement_price").GetDecimal(), agreements[0].GetProperty("profit_percentage").GetDecimal()));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/ProfitTestPercentage/ListDetailPercentageTest?id_rate=999"));
    }
}
