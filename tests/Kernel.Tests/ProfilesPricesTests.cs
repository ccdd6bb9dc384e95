/*
 * Integration tests for exam methods, indications, production costs, processes, profiles, rates,
 * prices and profit percentages. xUnit builds a new instance, and so a new KernelApi, for each
 * test, and calls Dispose after it. Start must run first in every test: it sets the admin client
 * that the Get, Post, Put, Delete, Code and Upload helpers use, and it writes three exams directly
 * to the database. It returns their ids in the order glucose, cholesterol, hemoglobin. Other rows
 * are written with Seed, while rates go through Rate, which posts and then looks the id up by
 * name.
 */
using System.Net;
using System.Text.Json;
using ClosedXML.Excel;
using Kernel.Entities.Configuration;
using Kernel.Entities.Models.Security;
using static Kernel.Tests.ApiCalls;
using static System.Net.HttpStatusCode;

namespace Kernel.Tests;

public class ProfilesPricesTests : IDisposable
{
    private readonly KernelApi api = new();
    /// <summary>
    /// Null until Start runs, and every HTTP helper below reads it.
    /// </summary>
    private HttpClient client;

    public void Dispose() => api.Dispose();

    // An admin client and three exams: glucose and cholesterol in section 1, hemoglobin in section 2.
    private async Task<int[]> Start()
    {
        client = await api.SignedIn(admin: true);
        using var db = api.Context();
        var exams = new[] { ("GLU", "glucose", 1), ("CHO", "cholesterol", 1), ("HB", "hemoglobin", 2) }.Select(x => new Exam { code = x.Item1, name = x.Item2, id_section = x.Item3 }).ToArray();
        db.Exams.AddRange(exams);
        db.SaveChanges();
        return exams.Select(x => x.id_exam).ToArray();
    }

    private Task<JsonElement> Get(string url) => Send(client, "GET", "api/" + url);
    private Task<JsonElement> Post(string url, object body) => Send(client, "POST", "api/" + url, body);
    private Task<JsonElement> Put(string url, object body) => Send(client, "PUT", "api/" + url, body);
    private Task<JsonElement> Delete(string url) => Send(client, "DELETE", "api/" + url);
    /// <summary>
    /// Returns only the status code, for calls whose body is not needed; the request body defaults
    /// to none.
    /// </summary>
    private Task<HttpStatusCode> Code(string method, string url, object body = null) => Status(client, method, "api/" + url, body);

    private static int Id(JsonElement row, string name) => row.GetProperty(name).GetInt32();

    private static int[] Ids(JsonElement rows, string name) => rows.EnumerateArray().Select(x => Id(x, name)).ToArray();

    /// <summary>
    /// DbContext.AddRange with plain objects puts each entity in the set of its runtime type. It
    /// also inserts related entities reached through navigation lists, which the agreement test
    /// relies on.
    /// </summary>
    private void Seed(params object[] rows)
    {
        using var db = api.Context();
        db.AddRange(rows);
        db.SaveChanges();
    }

    /// <summary>
    /// A JSON null, or any other non-number, becomes null, so an exam without a price reads as null
    /// instead of failing; a missing property still throws.
    /// </summary>
    private static decimal?[] Decimals(JsonElement rows, string name) => rows.EnumerateArray().Select(x => x.GetProperty(name) is { ValueKind: JsonValueKind.Number } v ? v.GetDecimal() : (decimal?)null).ToArray();

    /// <summary>
    /// The create call's response is not used for the id, so the id is read back from Rate/List by
    /// name. Single means rate names must be unique within a test.
    /// </summary>
    private async Task<int> Rate(string name, bool is_default = false, int id_type_rate = 0)
    {
        await Post("Rate/Create", new { name, is_default, id_type_rate });
        return (await Get("Rate/List")).EnumerateArray().Where(x => x.GetProperty("name").GetString() == name).Select(x => Id(x, "id_rate")).Single();
    }

    /// <summary>
    /// Sends the CSV text as a multipart form field named file, with the file name data.csv.
    /// </summary>
    private Task<HttpResponseMessage> Upload(string url, string csv) =>
        client.PostAsync("api/" + url, new MultipartFormDataContent { { new StringContent(csv), "file", "data.csv" } });

    [Fact]
    public async Task Exam_methods_are_linked_to_exams_and_machines_with_one_default()
    {
        var e = await Start();
        // In a fresh database these get ids 1 and 2, which the posts below use as id_method.
        Seed(new Method { name = "enzymatic" }, new Method { name = "colorimetric" });
        var a = Id(await Post("ExamMethods", new { id_exam = e[0], id_method = 1 }), "id_exam_method");
        var b = Id(await Post("ExamMethods", new { id_exam = e[0], id_method = 2 }), "id_exam_method");
        // Posting the same exam and method pair a second time gives Conflict.
        Assert.Equal(Conflict, await Code("POST", "ExamMethods", new { id_exam = e[0], id_method = 2 }));
        Assert.Equal(NotFound, await Code("POST", "ExamMethods", new { id_exam = 999, id_method = 2 }));
        // After b is made the default, the list shows is_active false for the enzymatic link and
        // true for the colorimetric one.
        await Get($"ExamMethods/ChangeDefaultMethod/{b}");
        var methods = await Get($"ExamMethods/MethodsFromExam/{e[0]}");
        Assert.Equal("enzymatic,colorimetric", Column(methods, "method"));
        Assert.Equal("False,True", Column(methods, "is_active"));

        var link = await Post("ExamMethods/AddExamMethodMachine", new { id_exam_method = b, id_machine_model = 7 });
        // The update keeps the link's id and only changes the machine model, which the direct
        // database read then checks.
        await Put("ExamMethods/UpdateExamMethodMachine", new { id_exam_method_machine_model = Id(link, "id_exam_method_machine_model"), id_exam_method = b, id_machine_model = 8 });
        using (var db = api.Context())
            Assert.Equal(8, db.ExamMethodMachineModel.Single().id_machine_model);
        await Delete($"ExamMethods/{a}");
        Assert.Equal("colorimetric", Column(await Get("ExamMethods"), "method"));
        // A second delete of the same link gives NotFound.
        Assert.Equal(NotFound, await Code("DELETE", $"ExamMethods/{a}"));
    }

    [Fact]
    public async Task Indications_are_managed_searched_and_updated_from_csv()
    {
        await Start();
        var url = "ExamIndication/";
        await Post(url + "Create", new { name = "fasting 8 h" });
        await Post(url + "Create", new { name = "morning urine" });
        // A body without a name is rejected with BadRequest.
        Assert.Equal(BadRequest, await Code("POST", url + "Create", new { }));
        var ids = Ids(await Get(url + "List"), "id_exam_indication");
        await Put(url + "Update", new { id_exam_indication = ids[0], name = "fasting 12 h" });
        Assert.Equal("fasting 12 h", Column(await Get(url + "SearchIndications?query=fasting")));
        Assert.Equal("morning urine", (await Get(url + $"FindIndicationId/{ids[1]}")).GetProperty("name").GetString());
        await Delete(url + $"Delete/{ids[1]}");
        Assert.Equal(NotFound, await Code("GET", url + $"FindIndicationId/{ids[1]}"));

        // In this id,name CSV, a row with a known id renames that indication and a row with an
        // empty id adds a new one; the deleted indication does not come back.
        Assert.True((await Upload(url + "MassiveUpdate", $"id,name\n{ids[0]},fasting 10 h\n,no exercise\n")).IsSuccessStatusCode);
        Assert.Equal("fasting 10 h,no exercise", Column(await Get(url + "List")));
        // An id that matches no indication fails the whole upload with NotFound.
        Assert.Equal(NotFound, (await Upload(url + "MassiveUpdate", "99,unknown\n")).StatusCode);
    }

    [Fact]
    public async Task Production_costs_add_up_against_the_price_in_a_rate()
    {
        var e = await Start();
        var url = "ExamProductionCost/";
        foreach (var (id_exam, concept, cost) in new[] { (e[0], "reagent", 30), (e[0], "labour", 20), (e[0], "tube", 5), (e[1], "reagent", 10) })
            await Post(url + "Create", new { id_exam, concept, cost });
        Assert.Equal(NotFound, await Code("POST", url + "Create", new { id_exam = 999, concept = "reagent", cost = 1 }));
        var ids = Ids(await Get(url + $"List/{e[0]}"), "id_exam_production_cost");
        // The update answers with the stored row, so its cost can be read straight from the
        // response.
        Assert.Equal(25, (await Put(url + "Update", new { id_exam_production_cost = ids[1], id_exam = e[0], concept = "labour", cost = 25 })).GetProperty("cost").GetDecimal());
        // Delete answers with the removed row.
        Assert.Equal("tube", (await Delete(url + ids[2])).GetProperty("concept").GetString());
        Assert.Equal("reagent,labour", Column(await Get(url + $"List/{e[0]}"), "concept"));

        var rate = await Rate("public");
        // Glucose is posted twice. CreateOrUpdate keeps one price per exam and rate, so 80
        // replaces 100.
        foreach (var (id_exam, price) in new[] { (e[0], 100), (e[0], 80), (e[1], 50) })
            await Post("ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam, price });
        Assert.Equal(NotFound, await Code("POST", "ExamPriceCost/CreateOrUpdate", new { id_rate = 999, id_exam = e[1], price = 50 }));
        // Cholesterol has one price in one rate, so its chart has one point.
        Assert.Equal(1, (await Get($"Reports/GetExamPricesChart?IdExam={e[1]}&from={DateTime.Today:yyyy-MM-dd}"))[0].GetProperty("data").GetArrayLength());
        var page = await Get($"ExamPriceCost/List/{rate}?id_section=1&page=1&page_size=10");
        // Only the section 1 exams come back, sorted by name.
        Assert.Equal("cholesterol,glucose", Column(page.GetProperty("data")));
        // Profit is price minus summed costs: cholesterol 50 - 10 = 40, and glucose 80 - (30 + 25)
        // = 25. This also shows that 80 replaced 100 and that the deleted tube cost is gone.
        Assert.Equal(new decimal?[] { 40, 25 }, Decimals(page.GetProperty("data"), "profit"));
        // Hemoglobin has no price in this rate but still appears, with price null.
        Assert.Equal(new decimal?[] { null }, Decimals((await Get($"ExamPriceCost/List/{rate}?search=hemo")).GetProperty("data"), "price"));
    }

    [Fact]
    public async Task Processes_are_kept_for_sections_and_exams()
    {
        var e = await Start();
        foreach (var (name, reception) in new[] { ("centrifuge", true), ("aliquot", false), ("freeze", false) })
            await Post("Processes", new { name, enable_reception = reception });
        // A process without a name is rejected with BadRequest.
        Assert.Equal(BadRequest, await Code("POST", "Processes", new { }));
        var p = Ids(await Get("Processes/List"), "id_process");
        await Put("Processes/Update", new { id_process = p[1], name = "split" });
        await Delete($"Processes/{p[2]}");
        // Deleting an already deleted process gives NotFound.
        Assert.Equal(NotFound, await Code("DELETE", $"Processes/{p[2]}"));
        Assert.Equal("centrifuge,split", Column(await Get("Processes/List")));

        await Post("Processes/SaveProccesInSection", new { id_section = 1, processes = new[] { p[0], p[1] } });
        // With the flag true, only centrifuge comes back, since it is the process with
        // enable_reception; with false, both assigned processes come back.
        Assert.Equal("centrifuge", Column(await Get("Processes/GetProccessInSection/1/true")));
        Assert.Equal("centrifuge,split", Column(await Get("Processes/GetProccessInSection/1/false")));
        await Post("Processes/SaveOrUpdateProccesesInExam", new { id_exam = e[0], processes = new[] { p[1] } });
        // The second save replaces the exam's process list instead of adding to it, which leaves
        // only centrifuge.
        await Post("Processes/SaveOrUpdateProccesesInExam", new { id_exam = e[0], processes = new[] { p[0] } });
        Assert.Equal("centrifuge", Column(await Get($"Processes/GetProccessInExam/{e[0]}")));

        using (var db = api.Context())
            Seed(new UserSection { id_user = db.Users.Single().id_user, id_section = 1 });
        Assert.Single((await Get("Processes/GetUsersFromSection/1")).EnumerateArray());
    }

    [Fact]
    public async Task Profiles_group_exams_and_are_searched()
    {
        var e = await Start();
        var lip = Id(await Post("Profiles", new { code = "LIP", name = "lipid panel", exams = new[] { e[0], e[1] } }), "id_profile");
        var hem = Id(await Post("Profiles", new { code = "HEM", name = "blood count", exams = new[] { e[2] } }), "id_profile");
        // Reusing the code LIP gives Conflict.
        Assert.Equal(Conflict, await Code("POST", "Profiles", new { code = "LIP", name = "again" }));
        // An exam id that does not exist gives NotFound.
        Assert.Equal(NotFound, await Code("POST", "Profiles", new { code = "NEW", name = "new", exams = new[] { 999 } }));
        // Put adds the listed exams to the profile: glucose and cholesterol stay, and hemoglobin
        // is appended.
        await Put("Profiles", new { id_profile = lip, code = "LIP", name = "lipids", exams = new[] { e[2] } });
        var exams = (await Get($"Profiles/ListDetailProfile/{lip}")).GetProperty("exams");
        Assert.Equal("glucose,cholesterol,hemoglobin", Column(exams));
        // The third exam is hemoglobin, and its id_profile_exam belongs to the lipid profile.
        var pe = Id(exams[2], "id_profile_exam");
        // The link belongs to lip, not hem, so deleting it under hem gives NotFound.
        Assert.Equal(NotFound, await Code("DELETE", $"Profiles/Delete/{hem},{pe}"));
        await Delete($"Profiles/Delete/{lip},{pe}");
        // The type segment chooses what the id means: profile returns the profile with its exams,
        // and exam returns the exam itself.
        Assert.Equal("glucose,cholesterol", Column((await Get($"Profiles/FindProfileExamFromIdType/{lip}/profile")).GetProperty("exams")));
        Assert.Equal("glucose", (await Get($"Profiles/FindProfileExamFromIdType/{e[0]}/exam")).GetProperty("name").GetString());

        // The query lo matches the profile blood count and the exam hemoglobin, and the profile is
        // listed first.
        Assert.Equal("profile,exam", Column(await Get("Profiles/SearchProfileExam?query=lo"), "tipo"));
        var rate = await Rate("public");
        await Post("Price/Create", new { id_rate = rate, id_profile = hem, price = 90 });
        // After hem has a price in the rate, the isWorkOrder search returns only blood count.
        Assert.Equal("blood count", Column(await Get("Profiles/SearchProfileExam?query=lo&isWorkOrder=true")));
        // Codes starting with H are the profile HEM and the exam HB.
        Assert.Equal("HEM,HB", Column(await Get("Profiles/SearchCodeProfileExam?query=H"), "code"));
        Assert.Equal("lipids", Column(await Get("Profiles/SearchProfile?query=lip")));
        // The exams of each profile come back as a plain array of names.
        Assert.Equal("[\"hemoglobin\"]", (await Get("Profiles/ListProfileSupplies?query=blood"))[0].GetProperty("exams").GetRawText());
        await Delete($"Profiles/{hem}");
        Assert.Equal("lipids", Column(await Get("Profiles")));
        // Deleting hem also removed its price, which leaves the rate with none.
        Assert.Equal(0, (await Get($"Price/List/{rate}")).GetProperty("total").GetInt32());
    }

    [Fact]
    public async Task Profiles_are_priced_by_rate_and_imported_from_csv()
    {
        var e = await Start();
        var lip = Id(await Post("Profiles", new { code = "LIP", name = "lipid panel", exams = new[] { e[0] } }), "id_profile");
        var hem = Id(await Post("Profiles", new { code = "HEM", name = "blood count" }), "id_profile");
        // The first rate is the default one; the second is attached to a company and a doctor
        // below.
        var (general, agreed) = (await Rate("public", true), await Rate("company"));
        await Post("Price/Create", new { id_rate = general, id_profile = lip, price = 300, membership_price = 240 });
        await Post("Price/Create", new { id_rate = agreed, id_profile = lip, price = 250 });
        var company = Id(await Post("Company/Create", new { name = "acme", id_rate = agreed }), "id_company");
        var doctor = Id(await Post("Doctors", new { name = "house", id_rate = agreed }), "id_doctor");
        // Gives glucose an analyte with two decimals; RecorteCadena below returns 3.14159 cut to
        // two places.
        Seed(new Analyte { id_exam = e[0], decimals = 2 });
        // With a company id, the price comes from the company's rate (250), not the default rate
        // (300); the doctor's rate gives the same result below.
        Assert.Equal(250, (await Get($"Profiles/FindProfileId/{lip},1,1,1,{company},0")).GetProperty("price").GetDecimal());
        Assert.Equal(250, (await Get($"Profiles/FindProfileId/{lip},1,1,1,0,{doctor}")).GetProperty("price").GetDecimal());
        // Asking for membership gives the default rate's membership_price of 240; without it, the
        // plain price of 300 is returned.
        Assert.Equal(240, (await Get($"Profiles/FindProfileIdMicro/{lip},1,1,1,0?is_membership=true")).GetProperty("price").GetDecimal());
        Assert.Equal(300, (await Get($"Profiles/FindProfileIdMicro/{lip},1,1,1,0")).GetProperty("price").GetDecimal());
        // A profile with no price returns an empty body, so the parsed element is Undefined;
        // validation_strict turns this case into NotFound.
        Assert.Equal(JsonValueKind.Undefined, (await Get($"Profiles/FindProfileIdMicro/{hem},1,1,1,0")).ValueKind);
        Assert.Equal(NotFound, await Code("GET", $"Profiles/FindProfileIdMicro/{hem},1,1,1,0?validation_strict=true"));
        // Both rates that price lip come back, in creation order.
        Assert.Equal("public,company", Column(await Get($"Profiles/getPriceFromRates/{lip}"), "rate"));
        Assert.Equal("3.14", await client.GetStringAsync("api/Profiles/RecorteCadena/3.14159/1"));
        // Text that is not a number comes back unchanged.
        Assert.Equal("positive", await client.GetStringAsync("api/Profiles/RecorteCadena/positive/1"));

        // A row naming an unknown exam code makes the upload fail with NotFound.
        Assert.Equal(NotFound, (await Upload("Profiles/UploadProfilesCsv", "code,name,exam\nURI,urinalysis,ZZZ\n")).StatusCode);
        // Rows are grouped by code. URI becomes a new profile with two exams, and LIP, which
        // already exists, is renamed lipids and gets HB added.
        Assert.True((await Upload("Profiles/UploadProfilesCsv", "code,name,exam\nURI,urinalysis,GLU\nURI,urinalysis,CHO\nLIP,lipids,HB\n")).IsSuccessStatusCode);
        var profiles = await Get("Profiles");
        Assert.Equal("lipids,blood count,urinalysis", Column(profiles));
        // lip kept glucose and gained hemoglobin from the CSV row.
        Assert.Equal("glucose,hemoglobin", Column((await Get($"Profiles/ListDetailProfile/{lip}")).GetProperty("exams")));
        Assert.Equal("glucose,cholesterol", Column((await Get($"Profiles/ListDetailProfile/{Id(profiles[2], "id_profile")}")).GetProperty("exams")));
    }

    [Fact]
    public async Task Rates_hold_prices_and_export_to_excel()
    {
        var e = await Start();
        // In a fresh database this type gets id 1, which is the id_type_rate given to the public
        // rate.
        Seed(new TypeRates { name = "general" });
        var (rate, other) = (await Rate("public", id_type_rate: 1), await Rate("staff"));
        // Rate names must be unique, so a second staff rate gives Conflict.
        Assert.Equal(Conflict, await Code("POST", "Rate/Create", new { name = "staff" }));
        foreach (var (id_rate, id_exam, price, delivery_time) in new[] { (rate, e[0], 80, 24), (rate, e[1], 50, 48), (other, e[1], 45, 24) })
            await Post("Price/Create", new { id_rate, id_exam, price, delivery_time });
        // Cholesterol is priced in both rates, so its chart has two points.
        Assert.Equal(2, (await Get($"Reports/GetExamPricesChart?IdExam={e[1]}&from={DateTime.Today:yyyy-MM-dd}"))[0].GetProperty("data").GetArrayLength());
        // A second price for the same exam in the same rate gives Conflict, as does a price that
        // names neither an exam nor a profile.
        Assert.Equal(Conflict, await Code("POST", "Price/Create", new { id_rate = rate, id_exam = e[0], price = 70 }));
        Assert.Equal(Conflict, await Code("POST", "Price/Create", new { id_rate = rate, price = 70 }));
        var page = await Get($"Price/List/{rate}?page=1&page_size=1");
        // Page size 1 still reports a total of 2, and the first item by name is cholesterol.
        Assert.Equal((2, "cholesterol"), (page.GetProperty("total").GetInt32(), Column(page.GetProperty("data"))));
        var glucose = Id((await Get($"Price/List/{rate}?search=glu")).GetProperty("data")[0], "id_price");
        await Put("Price/Update", new { id_price = glucose, id_rate = rate, id_exam = e[0], price = 90, delivery_time = 24 });
        // ListPrice covers every exam, priced or not: cholesterol at 50, glucose now at 90, and
        // hemoglobin at null.
        Assert.Equal(new decimal?[] { 50, 90, null }, Decimals((await Get($"Price/ListPrice/{rate}")).GetProperty("data"), "price"));
        // Each delivery time is listed once, even though two prices use 24.
        Assert.Equal("24 h,48 h", Column(await Get("Price/GetTimes"), "label"));

        var found = await Get($"Rate/GetRateId/{rate}");
        // type_rate is the name of the seeded type, and prices counts this rate's two prices.
        Assert.Equal(("general", 2), (found.GetProperty("type_rate").GetString(), found.GetProperty("prices").GetInt32()));
        var response = await client.GetAsync($"api/Rate/CreateExcelRate/{rate}");
        using (var book = new XLWorkbook(await response.Content.ReadAsStreamAsync()))
        {
            var sheet = book.Worksheet(1);
            // The sheet has the rate name in A1, with data rows from row 3, exam names in column 2
            // and prices in column 3: cholesterol is on row 3 and glucose, at 90, on row 4.
            Assert.Equal(("public", "cholesterol", 90m), (sheet.Cell(1, 1).GetString(), sheet.Cell(3, 2).GetString(), sheet.Cell(4, 3).GetValue<decimal>()));
        }
        await Delete($"Price/{glucose}");
        await Put("Rate", new { id_rate = rate, name = "general public", id_type_rate = 1 });
        await Delete($"Rate/{other}");
        // Only the renamed rate is left after staff is deleted.
        Assert.Equal("general public", Column(await Get("Rate/List")));
        Assert.Equal("cholesterol", Column((await Get($"Price/List/{rate}")).GetProperty("data")));
        Assert.Equal(NotFound, await Code("GET", $"Rate/GetRateId/{other}"));
    }

    [Fact]
    public async Task Profit_percentages_are_set_per_branch_and_test_and_measured_against_prices()
    {
        var e = await Start();
        var north = new Branch { name = "north" };
        // Agreement tests carry their own price and a range percentage, separate from the rate
        // prices set later.
        var test = new AgreementTest { id_exam = e[0], price = 90, AgreementTestRanges = new() { new AgreementTestRange { percentage = 20 } } };
        var unpriced = new AgreementTest { id_exam = e[2], price = 50, AgreementTestRanges = new() { new AgreementTestRange { percentage = 10 } } };
        // Seed stores the agreement with both tests and their ranges as one graph, and it fills
        // north.id_branch for the posts below.
        Seed(north, new Branch { name = "south" }, new Agreement { status = true, AgreementTests = new() { test, unpriced } });
        await Post("ProfitPercentage/Create", new { percentage = 30 });
        // The second post for north replaces the first, which leaves 45.
        await Post("ProfitPercentage/Create", new { id_branch = north.id_branch, percentage = 40 });
        var all = await Post("ProfitPercentage/Create", new { id_branch = north.id_branch, percentage = 45 });
        Assert.Equal(NotFound, await Code("POST", "ProfitPercentage/Create", new { id_branch = 999, percentage = 1 }));
        // Create answers with the same body as List, so the two raw texts match.
        Assert.Equal(all.GetRawText(), (await Get("ProfitPercentage/List")).GetRawText());
        // The general percentage is 30, and north, the only branch given its own percentage, holds
        // 45; south has none and is absent.
        Assert.Equal((30m, "north", 45m), (all.GetProperty("percentage").GetDecimal(), Column(all.GetProperty("branches"), "branch"), all.GetProperty("branches")[0].GetProperty("percentage").GetDecimal()));

        await Post("ProfitTestPercentage/Create", new { id_exam = e[0], percentage = 50 });
        Assert.Equal(NotFound, await Code("POST", "ProfitTestPercentage/Create", new { id_exam = 999, percentage = 50 }));
        Assert.Equal("glucose", Column(await Get("ProfitTestPercentage/List")));
        var rate = await Rate("public");
        foreach (var (id_exam, price, cost) in new[] { (e[0], 100, 40), (e[1], 40, 20) })
        {
            await Post("ExamPriceCost/CreateOrUpdate", new { id_rate = rate, id_exam, price });
            await Post("ExamProductionCost/Create", new { id_exam, concept = "reagent", cost });
        }
        var detail = await Get($"ProfitTestPercentage/ListDetailPercentageTest?id_rate={rate}&id_section=1");
        Assert.Equal("cholesterol,glucose", Column(detail));
        // Values run per column in list order (cholesterol, glucose). Profit is (40-20)/40 = 50
        // and (100-40)/100 = 60. Percentage is the general 30 for cholesterol and the per-test 50
        // for glucose. Suggested price is cost / (1 - percentage), so 20/0.7 = 28.57 and 40/0.5 =
        // 80.
        Assert.Equal(new decimal?[] { 50, 60, 30, 50, 28.57m, 80 }, new[] { "profit_percentage", "percentage", "suggested_price" }.SelectMany(x => Decimals(detail, x)));
        var agreements = await Get($"ProfitTestPercentage/ListDetailPercentageAgreement?id_rate={rate}");
        // Agreement price is the agreement test's price less its range percentage: 90 × 0.8 = 72
        // and 50 × 0.9 = 45. Profit against cost is (72-40)/72 = 44.44 for glucose, and 100 for
        // hemoglobin, which has no cost.
        Assert.Equal(new decimal?[] { 72, 45, 44.44m, 100 }, new[] { "agreement_price", "profit_percentage" }.SelectMany(x => Decimals(agreements, x)));
        Assert.Equal(NotFound, await Code("GET", "ProfitTestPercentage/ListDetailPercentageTest?id_rate=999"));
    }
}
