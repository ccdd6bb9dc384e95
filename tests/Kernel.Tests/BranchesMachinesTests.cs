/*
 * Tests the endpoints for branches, catalogues, machines, analytes and app codes, imaging, outside
 * laboratories and exam routing between branches. Each test starts its own KernelApi and signs a
 * client in. It sets data up through the API, or goes straight through the database context for
 * exams, work orders, analytes and exam methods. It then checks listed columns as comma-joined
 * strings. Ids are read back from lists and picked by position, so the tests rely on lists coming
 * back in creation order.
 */
using System.Text.Json;
using Kernel.Entities.Configuration;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class BranchesMachinesTests
{
    /// <summary>
    /// Token that the outside-system routes check; some delete routes take the same value as a path
    /// segment instead.
    /// </summary>
    const string T = "token=change-me";

    static Task<JsonElement> Post(HttpClient c, string url, object body) => Send(c, "POST", url, body);

    /// <summary>
    /// Joins one column of the returned list, name by default, for a single assertion.
    /// </summary>
    static async Task<string> Get(HttpClient c, string url, string column = "name") => Column(await Send(c, "GET", url), column);

    /// <summary>
    /// Returns ids in list order, and tests pick entities from them by index.
    /// </summary>
    static async Task<int[]> Ids(HttpClient c, string url, string id) => (await Send(c, "GET", url)).EnumerateArray().Select(x => x.GetProperty(id).GetInt32()).ToArray();

    /// <summary>
    /// Asserts an exact status code; unlike Send, it does not fail on errors first.
    /// </summary>
    static async Task Is(int code, HttpClient c, string method, string url, object body = null) => Assert.Equal(code, (int)await Status(c, method, url, body));

    /// <summary>
    /// Branch endpoints read form fields, so the anonymous object's public properties become
    /// url-encoded pairs by reflection, and a null property is sent as a null value. The status
    /// must equal code, which is 200 unless given.
    /// </summary>
    static async Task Form(HttpClient c, string method, string url, object fields, int code = 200)
    {
        var form = new FormUrlEncodedContent(fields.GetType().GetProperties().Select(p => KeyValuePair.Create(p.Name, p.GetValue(fields)?.ToString())));
        Assert.Equal(code, (int)(await c.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = form })).StatusCode);
    }

    /// <summary>
    /// Uploads text as a multipart file part named file and returns the status unchecked.
    /// </summary>
    static async Task<int> Csv(HttpClient c, string url, string text) =>
        (int)(await c.PostAsync(url, new MultipartFormDataContent { { new StringContent(text), "file", "rows.csv" } })).StatusCode;

    /// <summary>
    /// Makes one branch per name, with the name as its code as well, then returns the ids of every
    /// listed branch.
    /// </summary>
    static async Task<int[]> Branches(HttpClient c, params string[] names)
    {
        foreach (var name in names) await Form(c, "POST", "api/Branch/Create", new { code = name, name });
        return await Ids(c, "api/Branch/List", "id_branch");
    }

    // Rows that other parts of the API make.
    static T[] Rows<T>(KernelApi api, params T[] rows) where T : class
    {
        // SaveChanges fills the generated keys into the passed objects, so callers read their ids
        // from the returned array.
        using var db = api.Context();
        db.AddRange(rows);
        db.SaveChanges();
        return rows;
    }

    /// <summary>
    /// Exams with default values, used only for their ids.
    /// </summary>
    static int[] Exams(KernelApi api, int count) => Rows(api, Enumerable.Range(0, count).Select(_ => new Exam()).ToArray()).Select(x => x.id_exam).ToArray();

    /// <summary>
    /// Work order N1 for patient 5 with one WorkOrderExam per exam id; later tests look it up by N1
    /// and expect patient 5.
    /// </summary>
    static void Order(KernelApi api, params int[] exams)
    {
        var order = Rows(api, new WorkOrder { nim = "N1", id_patient = 5 })[0];
        Rows(api, exams.Select(e => new WorkOrderExam { id_work_order = order.id_work_order, id_exam = e }).ToArray());
    }

    [Fact]
    public async Task Branches_follow_their_commercial_line_and_count_while_incomplete()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        foreach (var name in new[] { "a", "b" }) await Post(c, "api/CommercialLine/Create", new { name });
        var line = (await Ids(c, "api/CommercialLine/List", "id_commercial_line"))[0];
        // Branch x gets every field, while y next gets only code and name.
        await Form(c, "POST", "api/Branch/Create", new { code = "1", name = "x", id_commercial_line = line, address = "a", number_phone = "1", email = "e", name_responsible = "r" });
        await Form(c, "POST", "api/Branch/Create", new { code = "2", name = "y" });
        // Code 1 is held by x, so 409.
        await Form(c, "POST", "api/Branch/Create", new { code = "1" }, 409);
        var ids = await Ids(c, "api/Branch/List", "id_branch");
        // Only y lacks the contact fields, so the count is 1.
        Assert.Equal(1, (await Send(c, "GET", "api/Branch/GetBranchesImcomplete")).GetInt32());
        // Y joins line a, so both branches list under that line, both directly and as children of
        // the first line.
        await Form(c, "PUT", "api/Branch/Update", new { id_branch = ids[1], code = "2", name = "Y", id_commercial_line = line });

        Assert.Equal("x,Y", await Get(c, $"api/Branch/ListBranchCommercialLine/{line}"));
        Assert.Equal("x,Y", Column((await Send(c, "GET", "api/CommercialLine/ListCommercialLineChildrenBranch"))[0].GetProperty("branches"), "branch"));
        await Send(c, "DELETE", $"api/Branch/{ids[0]}");
        Assert.Equal("Y", await Get(c, "api/Branch/List"));
        // Deleting x hides it from List, and GetBranchById then answers 404.
        await Is(404, c, "GET", $"api/Branch/GetBranchById/{ids[0]}");
    }

    [Fact]
    public async Task Branches_come_from_csv_and_the_outside_system()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: false);
        const string url = "api/Branch/UploadBranchCsv", head = "code,name,address,colony,cp,number_phone,email,name_responsible\n";
        // Rows ending in CRLF and in LF are both read, giving branches a and b with codes 1 and 2.
        Assert.Equal(200, await Csv(c, url, head + "1,a,a,c,100,1,e,r\r\n2,b,b,c,200,2,e,r\n"));
        // A row with an existing code renames that branch to A instead of giving 409.
        Assert.Equal(200, await Csv(c, url, head + "1,A,a,c,100,1,e,r\n"));
        // Row 4 has the non-numeric cp "cp", so the file gets 409; row 3 (c) is not kept either,
        // since the local list ends as A,b,Y.
        Assert.Equal(409, await Csv(c, url, head + "3,c,a,c,1,1,e,r\n4,d,a,c,cp,1,e,r\n"));

        // This delete route carries the token as its last segment, and a wrong one gets 401.
        await Is(401, c, "DELETE", "api/Branch/11/wrong");
        await Form(c, "POST", $"api/Branch/CreateAPI?{T}", new { id_helen_branch = 11, code = "11" });
        await Form(c, "POST", $"api/Branch/CreateAPI?{T}", new { id_helen_branch = 12, code = "12" });
        // Outside id 13 asks for code 1, which CSV branch A holds, so 409.
        await Form(c, "POST", $"api/Branch/CreateAPI?{T}", new { id_helen_branch = 13, code = "1" }, 409);
        // Update finds the branch by id_helen_branch 12 and names it Y.
        await Form(c, "PUT", $"api/Branch/UpdateAPI?{T}", new { id_helen_branch = 12, code = "12", name = "Y" });
        await Send(c, "DELETE", "api/Branch/11/change-me");
        // With 11 deleted, only outside branch 12 (Y) is left.
        Assert.Equal("Y", await Get(c, $"api/Branch/ListApi?{T}"));
        Assert.Equal("12", await Get(c, $"api/Branch/ListApi?{T}", "id_helen_branch"));
        // The local list mixes the CSV branches A and b with outside branch Y.
        Assert.Equal("A,b,Y", await Get(c, "api/Branch/ListLocalStorage"));
    }

    /// <summary>
    /// Each row gives the controller, the create and list suffixes, the local id field, the name
    /// field, the outside id field and the HTTP method of UpdateStatusAPI; null there means outside
    /// item 1 is deleted instead.
    /// </summary>
    [Theory]
    [InlineData("Brand", "", "/List", "id_brand", "name", "id_dalvetix_brand", null)]
    [InlineData("CommercialLine", "/Create", "/List", "id_commercial_line", "name", "id_dalvetix_commercial_line", null)]
    [InlineData("MachineModel", "", "/List", "id_machine_model", "model", "id_helen_machine_model", "PUT")]
    [InlineData("Section", "", "/List/false", "id_section", "name", "id_helen_section", "POST")]
    public async Task Catalogue_is_kept_by_users_and_by_outside_ids(string controller, string create, string list, string id, string field, string outside, string status)
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        var url = "api/" + controller;
        // Creates send status false too, and those items still list.
        Dictionary<string, object> Item(string key, int value, string name) => new() { [key] = value, [field] = name, ["status"] = false };
        foreach (var name in new[] { "a", "b" }) await Post(c, url + create, Item(id, 0, name));
        await Is(409, c, "POST", url + create, Item(id, 0, "a"));
        var ids = await Ids(c, url + list, id);
        // The first item becomes A, and the second (b) is deleted next.
        await Send(c, "PUT", url + "/Update", Item(id, ids[0], "A"));
        await Send(c, "DELETE", $"{url}/{ids[1]}");

        await Is(401, c, "POST", url + "/CreateAPI?token=wrong", Item(outside, 1, "c"));
        // Outside ids 1 and 2 make c1 and c2; repeating id 1 gives 409.
        foreach (var n in new[] { 1, 2 }) await Post(c, url + $"/CreateAPI?{T}", Item(outside, n, $"c{n}"));
        await Is(409, c, "POST", url + $"/CreateAPI?{T}", Item(outside, 1, "d"));
        await Send(c, "PUT", url + $"/UpdateAPI?{T}", Item(outside, 2, "D"));
        await (status == null ? Send(c, "DELETE", url + "/1/change-me") : Send(c, status, url + $"/UpdateStatusAPI?{T}", Item(outside, 1, null)));
        // Either way c1 leaves the users' list, which leaves A and D.
        Assert.Equal("A,D", await Get(c, url + list, field));
        // A deleted c1 is gone from the outside list too (D, id 2), while a status-changed c1
        // stays (c1,D, ids 1,2).
        Assert.Equal(status == null ? "D" : "c1,D", await Get(c, url + $"/ListAPI?{T}", field));
        Assert.Equal(status == null ? "2" : "1,2", await Get(c, url + $"/ListAPI?{T}", outside));
    }

    [Fact]
    public async Task Machines_are_kept_by_users_csv_and_outside_ids()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        var b = await Branches(c, "x", "y");
        // This is outside branch 12, z; outside section 21 is hem, and rx is the only section that
        // List/true returns.
        await Form(c, "POST", $"api/Branch/CreateAPI?{T}", new { id_helen_branch = 12, name = "z" });
        await Post(c, $"api/Section/CreateAPI?{T}", new { id_helen_section = 21, name = "hem" });
        await Post(c, "api/Section", new { name = "rx", is_imagenology = true });
        Assert.Equal("rx", await Get(c, "api/Section/List/true"));
        foreach (var id in new[] { 31, 32 }) await Post(c, $"api/MachineModel/CreateAPI?{T}", new { id_helen_machine_model = id, brand = "B", model = $"M{id}" });
        // s is hem and m is M31, and every Machine uses them.
        var (s, m) = ((await Ids(c, "api/Section/List/false", "id_section"))[0], (await Ids(c, "api/MachineModel/List", "id_machine_model"))[0]);
        object Machine(int branch, string serial, int id = 0) => new { id_machine = id, id_machine_model = m, id_branch = branch, id_section = s, serial_number = serial };
        await Post(c, "api/Machine", Machine(b[0], "S1"));
        // Serial S1 is already in x, so adding it to y gets 409.
        await Is(409, c, "POST", "api/Machine", Machine(b[1], "S1"));
        const string url = "api/Machine/UploadCsvMachine", head = "branch,section,brand,model,serial_number\n";
        // CSV names match regardless of case (Y, HEM, b, m32). The S1 row repeats x's machine
        // without adding one, since each model then counts 1.
        Assert.Equal(200, await Csv(c, url, head + "Y,HEM,b,m32,S2\nx,hem,b,m31,S1\n"));
        // Unknown branch w makes the file 404.
        Assert.Equal(404, await Csv(c, url, head + "w,hem,b,m32,S3\n"));
        Assert.Equal("1,1", await Get(c, "api/MachineModel/ListTable", "machines"));
        Assert.Equal("M32", await Get(c, $"api/MachineModel/ListMachineModelByBranch/{b[1]}", "model"));
        var ids = await Ids(c, "api/Machine/List", "id_machine");
        // S1 moves to y as S9, and S2 from the CSV is deleted.
        await Send(c, "PUT", "api/Machine/Update", Machine(b[1], "S9", ids[0]));
        await Send(c, "DELETE", $"api/Machine/{ids[1]}");

        // Names the branch, model and section by outside ids, with branch 12 (z) by default.
        object Outside(int id, string serial, int branch = 12) => new { id_helen_machine = id, id_helen_branch = branch, id_helen_machine_model = 32, id_helen_section = 21, serial_number = serial };
        await Is(401, c, "POST", "api/Machine/CreateApi?token=wrong", Outside(41, "S4"));
        await Post(c, $"api/Machine/CreateApi?{T}", Outside(41, "S4"));
        await Post(c, $"api/Machine/CreateApi?{T}", Outside(42, "S5"));
        // Outside branch 99 is unknown, so 404.
        await Is(404, c, "POST", $"api/Machine/CreateApi?{T}", Outside(43, "S6", 99));
        await Send(c, "PUT", $"api/Machine/UpdateApi?{T}", Outside(42, "S7"));
        // DeleteApi is a PUT, and it removes machine 41 (S4).
        await Send(c, "PUT", $"api/Machine/DeleteApi?{T}", Outside(41, null));
        var list = await Send(c, "GET", "api/Machine/List");
        // What remains is S9 in y on M31, and outside machine 42, renamed S7, in z on M32.
        Assert.Equal("S9 y hem M31,S7 z hem M32", string.Join(",", list.EnumerateArray().Select(x => $"{x.GetProperty("serial_number")} {x.GetProperty("branch")} {x.GetProperty("section")} {x.GetProperty("model")}")));
    }

    [Fact]
    public async Task Analytes_get_analyzer_codes_and_change_in_use_only_when_confirmed()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        const string info = "api/InfoAnalyte/";
        await Post(c, "api/MachineModel", new { model = "XN" });
        foreach (var name in new[] { "glu", "urea" }) await Post(c, info + "CreateAnalyte", new { name });
        // Characteristics list apart from analytes but share the id_info_analyte field.
        foreach (var name in new[] { "color", "aspect" }) await Post(c, info + "CreateCharacteristic", new { name });
        foreach (var name in new[] { "enz", "col" }) await Post(c, "api/Method/Create", new { name });
        await Is(409, c, "POST", info + "CreateAnalyte", new { name = "glu" });
        var (xn, a, ch, m, e) = ((await Ids(c, "api/MachineModel/List", "id_machine_model"))[0], await Ids(c, info + "ListAnalytes", "id_info_analyte"),
            await Ids(c, info + "ListCharacteristics", "id_info_analyte"), await Ids(c, "api/Method/List", "id_method"), Exams(api, 2));
        // N1 holds only e[0]; glu is tied to e[0] and urea to e[1].
        Order(api, e[0]);
        Rows(api, new Analyte { id_exam = e[0], id_info_analyte = a[0] }, new Analyte { id_exam = e[1], id_info_analyte = a[1] });
        object Code(int analyte, string code, int? id_method = null, int id = 0) => new { id_app_code = id, id_machine_model = xn, id_info_analyte = analyte, code, id_method };
        await Post(c, "api/AppCode", Code(a[0], "GLU", m[0]));
        await Post(c, "api/AppCode", Code(a[1], "BUN"));
        // GLU is already used on model XN, so 409.
        await Is(409, c, "POST", "api/AppCode", Code(a[1], "GLU"));
        var codes = await Ids(c, "api/AppCode/ListAnalytes", "id_app_code");
        // GLU switches to col, and BUN is renamed UREA through the code-only update.
        await Send(c, "PUT", "api/AppCode/Update", Code(a[0], "GLU", m[1], codes[0]));
        await Send(c, "PUT", "api/AppCode/UpdateAppCode", new { id_app_code = codes[1], code = "UREA" });

        Assert.Equal("GLU,UREA", await Get(c, $"api/AppCode/ListAppCodesInterface/{xn}", "code"));
        Assert.Equal("UREA", Column(await Post(c, "api/AppCode/ListAppCodesExam", new[] { new { id_exam = e[1], id_machine_model = xn } }), "code"));
        // N1 holds only e[0], whose analyte glu has the code GLU.
        Assert.Equal("[\"GLU\"]", (await Post(c, $"api/AppCode/ListAppCodeByPatient?{T}", new { nim = "N1", id_machine_model = xn })).GetProperty("codes").GetRawText());
        var byCode = new { id_machine_model = xn, codes = new[] { "UREA" } };
        // The reverse lookup takes code UREA on XN to e[1].
        Assert.Equal($"[{e[1]}]", (await Post(c, $"api/AppCode/ListExamsByAppCode?{T}", byCode)).GetProperty("id_exams").GetRawText());
        await Is(401, c, "POST", "api/AppCode/ListExamsByAppCode?token=wrong", byCode);
        Assert.Equal("enz,col", await Get(c, $"api/AppCodeMethods/ListFromInfoAnalyte/{a[0]}", "method"));
        // glu's code has had enz and then col, and for e[0] only col is active.
        Assert.Equal("False,True", await Get(c, $"api/AppCodeMethods/ListFromExam/{e[0]}", "is_active"));
        // Methods come back as col,enz, not in creation order.
        Assert.Equal("col,enz", await Get(c, "api/AppCodeMethods/ListMethodsAvailables"));
        var active = (await Ids(c, $"api/AppCodeMethods/ListFromExam/{e[0]}", "id_app_code_method"))[1];
        // Ties e[1] to the active col method of glu.
        Rows(api, new ExamMethod { id_exam = e[1], id_app_code_method = active, is_active = true });

        var held = await Send(c, "PUT", info + "UpdateAnalyte", new { id_info_analyte = a[0], name = "GLU" });
        // Without valid_updated the rename is held: updated is False, id_exams lists e[0], and glu
        // keeps its name.
        Assert.Equal($"False [{e[0]}] glu", $"{held.GetProperty("updated")} {held.GetProperty("id_exams").GetRawText()} {await Get(c, info + $"ListFromExam/{e[0]}")}");
        await Send(c, "PUT", info + "UpdateAnalyte?valid_updated=true", new { id_info_analyte = a[0], name = "GLU" });
        await Send(c, "PUT", info + "UpdateCharacteristic", new { id_info_analyte = ch[0], name = "colour" });
        Assert.Equal("GLU,urea", await Get(c, info + "ListAnalytes"));
        // e[1] reaches GLU through its ExamMethod row, even though its own analyte is urea.
        Assert.Equal("GLU", await Get(c, info + $"ListFromExamMethods/{e[1]}"));
        // glu is in use, so 409, while the unused aspect is deleted.
        await Is(409, c, "DELETE", info + a[0]);
        await Send(c, "DELETE", info + ch[1]);
        Assert.Equal("colour", await Get(c, info + "ListCharacteristics"));
    }


    [Fact]
    public async Task Imaging_results_are_captured_and_released_by_nim()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        var e = Exams(api, 2);
        Order(api, e);
        const string url = "api/Imagenology/";
        object Result(int exam, string result) => new { nim = "N1", id_exam = exam, result };
        await Post(c, url + "CaptureResultsFromNim", Result(e[0], "ok"));
        // e[1] has no result yet, so it prints as empty: "ok,".
        Assert.Equal("ok,", Column((await Send(c, "GET", url + "GetDataFromNim/N1")).GetProperty("exams"), "result"));
        await Post(c, url + "CaptureResultsFromNim", Result(e[1], "bad"));
        await Send(c, "GET", url + "ReleaseExamFromNim/N1");
        // Release works once, and a second one gets 409.
        await Is(409, c, "GET", url + "ReleaseExamFromNim/N1");

        // A client made without SignedIn uses the token routes.
        var outside = api.CreateClient();
        await Is(401, outside, "GET", url + "GetDataFromNim2/N1?token=wrong");
        var data = await Send(outside, "GET", url + $"GetDataFromNim2/N1?{T}");
        // Patient 5 comes from Order.
        Assert.Equal("5 ok,bad", $"{data.GetProperty("id_patient")} {Column(data.GetProperty("exams"), "result")}");
        // One entry per exam of N1.
        Assert.Equal("N1,N1", await Get(outside, url + $"ListExamsImagenoly?{T}", "nim"));
    }

    [Fact]
    public async Task Outside_laboratories_keep_tests_prices_and_receivers()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        var (b, e) = (await Branches(c, "x", "y"), Exams(api, 2));
        const string labs = "api/ExternalLaboratories/", url = "api/ExternalLaboratoryTests/";
        foreach (var name in new[] { "A", "B" }) await Post(c, labs + "Create", new { name });
        // A second A gets 409, and B is then renamed C.
        await Is(409, c, "POST", labs + "Create", new { name = "A" });
        var lab = await Ids(c, labs + "List", "id_external_laboratory");
        await Send(c, "PUT", labs + "Update", new { id_external_laboratory = lab[1], name = "C" });
        Assert.Equal("C", (await Send(c, "GET", labs + $"ExternalLaboratoryById/{lab[1]}")).GetProperty("name").ToString());

        object Test(int exam, decimal? price, int[] receptions, int id = 0) =>
            new { id_external_laboratory_test = id, id_external_laboratory = lab[0], id_exam = e[exam], code = $"T{price}", price, receptions };
        // Reception branch 9999 is unknown, so 404.
        await Is(404, c, "POST", url + "CreateExternalTest", new[] { Test(0, 100, [9999]) });
        await Post(c, url + "CreateExternalTest", new[] { Test(0, 100, [b[0]]), Test(1, 50, b) });
        // e[0] already has a test in lab A, so 409 even without a price or receptions.
        await Is(409, c, "POST", url + "CreateExternalTest", new[] { Test(0, null, null) });
        var ids = await Ids(c, url + $"List/{lab[0]}", "id_external_laboratory_test");
        await Send(c, "PUT", url + "UpdateExternalTest", new[] { Test(0, 120, [b[1]], ids[0]) });

        var list = await Send(c, "GET", url + $"List/{lab[0]}");
        // The update added y to T120's receptions and kept x.
        Assert.Equal("T120 x,y|T50 x,y", string.Join("|", list.EnumerateArray().Select(x => $"{x.GetProperty("code")} {Column(x.GetProperty("receptions"), "branch")}")));
        Assert.Equal("120.0,50.0", await Get(c, labs + $"GetTestExternalLaboratory/{lab[0]}", "price"));

        await Send(c, "DELETE", url + $"DeleteTestReception/{list[0].GetProperty("receptions")[0].GetProperty("id_external_laboratory_test_reception")}");
        await Send(c, "DELETE", url + $"DeleteTest/{ids[1]}");
        // After removing T120's first reception (x) and the T50 test, one test is left, received
        // at y.
        Assert.Equal("y", Column((await Send(c, "GET", url + $"List/{lab[0]}")).EnumerateArray().Single().GetProperty("receptions"), "branch"));
        await Send(c, "DELETE", labs + lab[1]);
    }

    [Fact]
    public async Task A_branch_sends_each_exam_to_one_other_branch()
    {
        using var api = new KernelApi();
        var c = await api.SignedIn(admin: true);
        var (b, e) = (await Branches(c, "x", "y", "z"), Exams(api, 3));
        const string url = "api/ExamBranchesMaquila/", set = url + "SetCurrentExamsMaquila";
        // Each request routes from x to one destination with a full exam list.
        object Set(int to, params int[] exams) => new { id_branch = b[0], id_branch_destination = to, id_exams = exams };
        await Post(c, set, Set(b[1], e[0], e[1]));
        await Post(c, set, Set(b[2], e[2]));
        // The list stays y,y,z after this 409.
        await Is(409, c, "POST", set, Set(b[0], e));
        Assert.Equal("y,y,z", await Get(c, url + $"List/{b[0]}", "branch_destination"));
        await Post(c, set, Set(b[2], e[1], e[2]));
        // z now gets e[1] and e[2], and the empty list removes y's exams.
        await Post(c, set, Set(b[1]));
        await Send(c, "DELETE", url + $"{b[0]}/{b[2]}/{e[2]}");
        await Is(404, c, "DELETE", url + $"{b[0]}/{b[2]}/{e[2]}");
        // After e[2] is removed from z (again gives 404), only e[1] is left.
        Assert.Equal($"{e[1]}", await Get(c, url + $"List/{b[0]}", "id_exam"));
    }
}
