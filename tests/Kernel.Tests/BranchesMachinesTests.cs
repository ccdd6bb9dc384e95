using System.Net;
using System.Text.Json;
using Kernel.Entities.Configuration;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class BranchesMachinesTests
{
    const string Token = "token=change-me";

    static async Task Form(HttpClient client, string method, string url, object fields, HttpStatusCode expect = HttpStatusCode.OK)
    {
        var content = new FormUrlEncodedContent(fields.GetType().GetProperties().Select(p => KeyValuePair.Create(p.Name, p.GetValue(fields)?.ToString())));
        var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = content });
        Assert.True(expect == response.StatusCode, await response.Content.ReadAsStringAsync());
    }

    static async Task<HttpStatusCode> Csv(HttpClient client, string url, string text) =>
        (await client.PostAsync(url, new MultipartFormDataContent { { new StringContent(text), "file", "rows.csv" } })).StatusCode;

    static int[] Ids(JsonElement rows, string id) => rows.EnumerateArray().Select(x => x.GetProperty(id).GetInt32()).ToArray();

    static (int, int) Pair(int[] ids) => (ids[0], ids[1]);

    static int[] Exams(KernelApi api, int count)
    {
        using var db = api.Context();
        var exams = Enumerable.Range(0, count).Select(_ => new Exam()).ToArray();
        db.Exams.AddRange(exams);
        db.SaveChanges();
        return exams.Select(x => x.id_exam).ToArray();
    }

    static async Task<int[]> Branches(HttpClient client, params string[] names)
    {
        foreach (var name in names) await Form(client, "POST", "api/Branch/Create", new { code = name, name });
        return Ids(await Send(client, "GET", "api/Branch/List"), "id_branch");
    }

    [Fact]
    public async Task Branches_belong_to_commercial_lines_and_are_counted_while_incomplete()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        await Send(client, "POST", "api/CommercialLine/Create", new { name = "clinics" });
        await Send(client, "POST", "api/CommercialLine/Create", new { name = "hospitals" });
        var lines = Ids(await Send(client, "GET", "api/CommercialLine/List"), "id_commercial_line");
        await Form(client, "POST", "api/Branch/Create", new { code = "01", name = "north", id_commercial_line = lines[0], address = "a", number_phone = "1", email = "e", name_responsible = "r" });
        await Form(client, "POST", "api/Branch/Create", new { code = "02", name = "south" });
        await Form(client, "POST", "api/Branch/Create", new { code = "01", name = "again" }, HttpStatusCode.Conflict);
        var ids = Ids(await Send(client, "GET", "api/Branch/List"), "id_branch");
        Assert.Equal(1, (await Send(client, "GET", "api/Branch/GetBranchesImcomplete")).GetInt32());
        await Form(client, "PUT", "api/Branch/Update", new { id_branch = ids[1], code = "02", name = "south", id_commercial_line = lines[0] });

        Assert.Equal("north,south", Column(await Send(client, "GET", $"api/Branch/ListBranchCommercialLine/{lines[0]}")));
        var children = await Send(client, "GET", "api/CommercialLine/ListCommercialLineChildrenBranch");
        Assert.Equal("north,south", Column(children[0].GetProperty("branches"), "branch"));
        Assert.Equal(0, children[1].GetProperty("branches").GetArrayLength());
        Assert.Equal("clinics,clinics", Column(await Send(client, "GET", "api/CommercialLine/ListCommercialBranch"), "commercial_line"));
        Assert.Equal("south", (await Send(client, "GET", $"api/Branch/GetBranchById/{ids[1]}")).GetProperty("name").GetString());
        await Send(client, "DELETE", $"api/Branch/{ids[0]}");
        Assert.Equal("south", Column(await Send(client, "GET", "api/Branch/List")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Branch/GetBranchById/{ids[0]}"));
    }

    [Fact]
    public async Task Branch_csv_adds_new_codes_updates_known_ones_and_refuses_a_bad_file_whole()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        const string header = "code,name,address,colony,cp,number_phone,email,name_responsible\n";
        Assert.Equal(HttpStatusCode.OK, await Csv(client, "api/Branch/UploadBranchCsv", header + "01,north,a,c,100,1,e,r\r\n02,south,b,c,200,2,e,r\n"));
        Assert.Equal(HttpStatusCode.OK, await Csv(client, "api/Branch/UploadBranchCsv", header + "01,north 2,a,c,100,1,e,r\n"));
        Assert.Equal(HttpStatusCode.Conflict, await Csv(client, "api/Branch/UploadBranchCsv", header + "03,west,a,c,100,1,e,r\n04,east,a,c,cp,1,e,r\n"));
        Assert.Equal(HttpStatusCode.Conflict, await Csv(client, "api/Branch/UploadBranchCsv", header + "03,west\n"));
        Assert.Equal("north 2,south", Column(await Send(client, "GET", "api/Branch/List")));
        Assert.Equal("100,200", Column(await Send(client, "GET", "api/Branch/ListLocalStorage"), "cp"));
    }

    [Theory]
    [InlineData("Section", "", "/List/false", "id_section", "name")]
    [InlineData("Brand", "", "/List", "id_brand", "name")]
    [InlineData("MachineModel", "", "/List", "id_machine_model", "model")]
    [InlineData("CommercialLine", "/Create", "/List", "id_commercial_line", "name")]
    public async Task Catalogue_adds_refuses_a_taken_name_renames_lists_and_deletes(string controller, string create, string list, string id, string field)
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var url = "api/" + controller;
        await Send(client, "POST", url + create, new Dictionary<string, object> { [field] = "first" });
        await Send(client, "POST", url + create, new Dictionary<string, object> { [field] = "second" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + create, new Dictionary<string, object> { [field] = "first" }));
        var ids = Ids(await Send(client, "GET", url + list), id);
        await Send(client, "PUT", url + "/Update", new Dictionary<string, object> { [id] = ids[0], [field] = "renamed" });
        await Send(client, "DELETE", $"{url}/{ids[1]}");

        Assert.Equal("renamed", Column(await Send(client, "GET", url + list), field));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"{url}/{ids[1]}"));
    }

    [Fact]
    public async Task Machines_are_managed_and_imported_from_csv_by_names()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var (north, south) = Pair(await Branches(client, "north", "south"));
        await Send(client, "POST", "api/Section", new { name = "hematology" });
        await Send(client, "POST", "api/Section", new { name = "x-ray", is_imagenology = true });
        Assert.Equal("x-ray", Column(await Send(client, "GET", "api/Section/List/true")));
        var section = Ids(await Send(client, "GET", "api/Section/List/false"), "id_section")[0];
        await Send(client, "POST", "api/MachineModel", new { brand = "SYSMEX", model = "XN" });
        await Send(client, "POST", "api/MachineModel", new { brand = "ROCHE", model = "C311" });
        var models = Ids(await Send(client, "GET", "api/MachineModel/List"), "id_machine_model");
        await Send(client, "POST", "api/Machine", new { id_machine_model = models[0], id_branch = north, id_section = section, serial_number = "S1" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Machine", new { id_machine_model = models[0], id_branch = south, id_section = section, serial_number = "S1" }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Machine", new { id_machine_model = models[0], id_branch = 99, id_section = section, serial_number = "S5" }));

        const string header = "branch,section,brand,model,serial_number\n";
        var anonymous = api.CreateClient();
        Assert.Equal(HttpStatusCode.OK, await Csv(anonymous, "api/Machine/UploadCsvMachine", header + "South,HEMATOLOGY,roche,c311,S2\nnorth,hematology,sysmex,xn,S1\n"));
        Assert.Equal(HttpStatusCode.NotFound, await Csv(anonymous, "api/Machine/UploadCsvMachine", header + "west,hematology,roche,c311,S3\n"));
        var machines = await Send(client, "GET", "api/Machine/List");
        Assert.Equal("S1,S2", Column(machines, "serial_number"));
        Assert.Equal("north,south", Column(machines, "branch"));
        Assert.Equal("XN,C311", Column(machines, "model"));
        Assert.Equal("hematology,hematology", Column(machines, "section"));
        Assert.Equal("1,1", Column(await Send(client, "GET", "api/MachineModel/ListTable"), "machines"));
        Assert.Equal("C311", Column(await Send(client, "GET", $"api/MachineModel/ListMachineModelByBranch/{south}"), "model"));

        var ids = Ids(machines, "id_machine");
        await Send(client, "PUT", "api/Machine/Update", new { id_machine = ids[0], id_machine_model = models[0], id_branch = south, id_section = section, serial_number = "S9" });
        await Send(client, "DELETE", $"api/Machine/{ids[1]}");
        Assert.Equal("S9", Column(await Send(client, "GET", "api/Machine/List"), "serial_number"));
    }

    [Fact]
    public async Task Outside_system_keeps_brands_lines_branches_and_sections_by_its_own_ids()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "GET", "api/Brand/ListAPI?token=wrong"));
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "DELETE", "api/Branch/1/wrong"));
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "POST", "api/Section/CreateAPI?token=wrong", new { id_helen_section = 1, name = "x" }));

        await Send(client, "POST", $"api/Brand/CreateAPI?{Token}", new { id_dalvetix_brand = 7, name = "sysmex" });
        await Send(client, "POST", $"api/Brand/CreateAPI?{Token}", new { id_dalvetix_brand = 8, name = "roche" });
        await Send(client, "PUT", $"api/Brand/UpdateAPI?{Token}", new { id_dalvetix_brand = 7, name = "SYSMEX" });
        await Send(client, "DELETE", "api/Brand/8/change-me");
        Assert.Equal("SYSMEX", Column(await Send(client, "GET", $"api/Brand/ListAPI?{Token}")));

        await Send(client, "POST", $"api/CommercialLine/CreateAPI?{Token}", new { id_dalvetix_commercial_line = 3, name = "clinics" });
        await Send(client, "POST", $"api/CommercialLine/CreateAPI?{Token}", new { id_dalvetix_commercial_line = 4, name = "labs" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", $"api/CommercialLine/CreateAPI?{Token}", new { id_dalvetix_commercial_line = 3, name = "again" }));
        await Send(client, "PUT", $"api/CommercialLine/UpdateAPI?{Token}", new { id_dalvetix_commercial_line = 4, name = "laboratories" });
        await Send(client, "DELETE", "api/CommercialLine/3/change-me");
        Assert.Equal("laboratories", Column(await Send(client, "GET", $"api/CommercialLine/ListAPI?{Token}")));

        await Form(client, "POST", $"api/Branch/CreateAPI?{Token}", new { id_helen_branch = 11, code = "01", name = "north" });
        await Form(client, "POST", $"api/Branch/CreateAPI?{Token}", new { id_helen_branch = 12, code = "02", name = "south" });
        await Form(client, "PUT", $"api/Branch/UpdateAPI?{Token}", new { id_helen_branch = 12, code = "02", name = "south 2" });
        await Form(client, "PUT", $"api/Branch/UpdateAPI?{Token}", new { id_helen_branch = 99, code = "09", name = "none" }, HttpStatusCode.NotFound);
        await Send(client, "DELETE", "api/Branch/11/change-me");
        Assert.Equal(HttpStatusCode.OK, await Csv(client, "api/Branch/UploadBranchCsv", "code,name,address,colony,cp,number_phone,email,name_responsible\n03,west,a,c,1,1,e,r\n"));
        Assert.Equal("south 2", Column(await Send(client, "GET", $"api/Branch/ListApi?{Token}")));
        Assert.Equal("south 2,west", Column(await Send(client, "GET", "api/Branch/ListLocalStorage")));

        await Send(client, "POST", $"api/Section/CreateAPI?{Token}", new { id_helen_section = 21, name = "hematology", abbreviation = "HEM" });
        await Send(client, "POST", $"api/Section/CreateAPI?{Token}", new { id_helen_section = 22, name = "chemistry" });
        await Send(client, "PUT", $"api/Section/UpdateAPI?{Token}", new { id_helen_section = 22, name = "chemistry", abbreviation = "QUI" });
        await Send(client, "POST", $"api/Section/UpdateStatusAPI?{Token}", new { id_helen_section = 22, status = false });
        var sections = await Send(client, "GET", $"api/Section/ListAPI?{Token}");
        Assert.Equal("HEM,QUI", Column(sections, "abbreviation"));
        Assert.Equal("True,False", Column(sections, "status"));
        Assert.Equal("hematology", Column(await Send(client, "GET", "api/Section/List/false")));
    }

    [Fact]
    public async Task Outside_system_sets_machine_model_status_and_keeps_machines_by_its_own_ids()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "PUT", "api/MachineModel/UpdateStatusAPI?token=wrong", new { id_helen_machine_model = 31, status = false }));
        await Send(client, "POST", $"api/MachineModel/CreateAPI?{Token}", new { id_helen_machine_model = 31, brand = "SYSMEX", model = "XN" });
        await Send(client, "POST", $"api/MachineModel/CreateAPI?{Token}", new { id_helen_machine_model = 32, brand = "ROCHE", model = "C311" });
        await Send(client, "PUT", $"api/MachineModel/UpdateAPI?{Token}", new { id_helen_machine_model = 32, brand = "ROCHE", model = "C501" });
        await Send(client, "PUT", $"api/MachineModel/UpdateStatusAPI?{Token}", new { id_helen_machine_model = 31, status = false });
        var models = await Send(client, "GET", $"api/MachineModel/ListApi?{Token}");
        Assert.Equal("XN,C501", Column(models, "model"));
        Assert.Equal("False,True", Column(models, "status"));
        Assert.Equal("C501", Column(await Send(client, "GET", "api/MachineModel/List"), "model"));
        await Send(client, "PUT", $"api/MachineModel/UpdateStatusAPI?{Token}", new { id_helen_machine_model = 31, status = true });
        await Send(client, "DELETE", "api/MachineModel/32/change-me");
        Assert.Equal("XN", Column(await Send(client, "GET", "api/MachineModel/List"), "model"));

        await Form(client, "POST", $"api/Branch/CreateAPI?{Token}", new { id_helen_branch = 12, code = "02", name = "south" });
        await Send(client, "POST", $"api/Section/CreateAPI?{Token}", new { id_helen_section = 21, name = "hematology" });
        object Machine(int id, string serial, int branch = 12) => new { id_helen_machine = id, id_helen_branch = branch, id_helen_machine_model = 31, id_helen_section = 21, serial_number = serial };
        await Send(client, "POST", $"api/Machine/CreateApi?{Token}", Machine(41, "S1"));
        await Send(client, "POST", $"api/Machine/CreateApi?{Token}", Machine(42, "S2"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", $"api/Machine/CreateApi?{Token}", Machine(43, "S3", branch: 99)));
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "POST", "api/Machine/CreateApi?token=wrong", Machine(43, "S3")));
        await Send(client, "PUT", $"api/Machine/UpdateApi?{Token}", Machine(42, "S4"));
        await Send(client, "PUT", $"api/Machine/DeleteApi?{Token}", new { id_helen_machine = 41, status = false });
        var machines = await Send(client, "GET", "api/Machine/List");
        Assert.Equal("S4", Column(machines, "serial_number"));
        Assert.Equal("south", Column(machines, "branch"));
    }

    [Fact]
    public async Task App_codes_tie_analytes_to_analyzer_codes_and_methods()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        await Send(client, "POST", "api/MachineModel", new { brand = "SYSMEX", model = "XN" });
        var xn = Ids(await Send(client, "GET", "api/MachineModel/List"), "id_machine_model")[0];
        await Send(client, "POST", "api/InfoAnalyte/CreateAnalyte", new { name = "glucose" });
        await Send(client, "POST", "api/InfoAnalyte/CreateAnalyte", new { name = "urea" });
        var (glucose, urea) = Pair(Ids(await Send(client, "GET", "api/InfoAnalyte/ListAnalytes"), "id_info_analyte"));
        await Send(client, "POST", "api/Method/Create", new { name = "enzymatic" });
        await Send(client, "POST", "api/Method/Create", new { name = "colorimetric" });
        var (enzymatic, colorimetric) = Pair(Ids(await Send(client, "GET", "api/Method/List"), "id_method"));
        var exams = Exams(api, 2);
        using (var db = api.Context())
        {
            var order = new WorkOrder { nim = "N1", id_patient = 5 };
            db.WorkOrder.Add(order);
            db.Analytes.AddRange(new Analyte { id_exam = exams[0], id_info_analyte = glucose }, new Analyte { id_exam = exams[1], id_info_analyte = urea });
            db.SaveChanges();
            db.WorkOrderExam.Add(new WorkOrderExam { id_work_order = order.id_work_order, id_exam = exams[0] });
            db.SaveChanges();
        }

        await Send(client, "POST", "api/AppCode", new { id_machine_model = xn, id_info_analyte = glucose, code = "GLU", id_method = enzymatic });
        await Send(client, "POST", "api/AppCode", new { id_machine_model = xn, id_info_analyte = urea, code = "BUN" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/AppCode", new { id_machine_model = xn, id_info_analyte = urea, code = "GLU" }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/AppCode", new { id_machine_model = 99, id_info_analyte = urea, code = "X" }));
        var codes = Ids(await Send(client, "GET", "api/AppCode/ListAnalytes"), "id_app_code");
        await Send(client, "PUT", "api/AppCode/Update", new { id_app_code = codes[0], id_machine_model = xn, id_info_analyte = glucose, code = "GLU", id_method = colorimetric });
        await Send(client, "PUT", "api/AppCode/UpdateAppCode", new { id_app_code = codes[1], code = "UREA" });

        var list = await Send(client, "GET", "api/AppCode/ListAnalytes");
        Assert.Equal("GLU,UREA", Column(list, "code"));
        Assert.Equal("glucose,urea", Column(list, "analyte"));
        Assert.Equal($"{colorimetric},", Column(list, "id_method"));
        Assert.Equal("GLU,UREA", Column(await Send(client, "GET", $"api/AppCode/ListAppCodesInterface/{xn}"), "code"));
        Assert.Equal("UREA", Column(await Send(client, "POST", "api/AppCode/ListAppCodesExam", new[] { new { id_exam = exams[1], id_machine_model = xn } }), "code"));
        Assert.Equal("[\"GLU\"]", (await Send(client, "POST", $"api/AppCode/ListAppCodeByPatient?{Token}", new { nim = "N1", id_machine_model = xn })).GetProperty("codes").GetRawText());
        Assert.Equal($"[{exams[1]}]", (await Send(client, "POST", $"api/AppCode/ListExamsByAppCode?{Token}", new { id_machine_model = xn, codes = new[] { "UREA" } })).GetProperty("id_exams").GetRawText());
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(client, "POST", "api/AppCode/ListExamsByAppCode?token=wrong", new { id_machine_model = xn, codes = new[] { "UREA" } }));

        var methods = await Send(client, "GET", $"api/AppCodeMethods/ListFromInfoAnalyte/{glucose}");
        Assert.Equal("enzymatic,colorimetric", Column(methods, "method"));
        Assert.Equal("False,True", Column(methods, "is_active"));
        Assert.Equal("enzymatic,colorimetric", Column(await Send(client, "GET", $"api/AppCodeMethods/ListFromExam/{exams[0]}"), "method"));
        Assert.Equal("colorimetric,enzymatic", Column(await Send(client, "GET", "api/AppCodeMethods/ListMethodsAvailables")));
        await Send(client, "DELETE", $"api/AppCode/{codes[1]}");
        Assert.Equal("GLU", Column(await Send(client, "GET", "api/AppCode/ListAnalytes"), "code"));
    }

    [Fact]
    public async Task Analytes_and_characteristics_change_in_use_only_when_confirmed()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        foreach (var name in new[] { "glucose", "urea" }) await Send(client, "POST", "api/InfoAnalyte/CreateAnalyte", new { name });
        foreach (var name in new[] { "color", "aspect" }) await Send(client, "POST", "api/InfoAnalyte/CreateCharacteristic", new { name });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/InfoAnalyte/CreateAnalyte", new { name = "glucose" }));
        var (glucose, urea) = Pair(Ids(await Send(client, "GET", "api/InfoAnalyte/ListAnalytes"), "id_info_analyte"));
        var (color, aspect) = Pair(Ids(await Send(client, "GET", "api/InfoAnalyte/ListCharacteristics"), "id_info_analyte"));
        var exam = Exams(api, 1)[0];
        using (var db = api.Context())
        {
            db.Analytes.Add(new Analyte { id_exam = exam, id_info_analyte = glucose });
            var code = new AppCode { id_info_analyte = urea, code = "BUN" };
            db.AppCodes.Add(code);
            db.SaveChanges();
            var method = new AppCodeMethod { id_app_code = code.id_app_code, id_method = 1, is_active = true };
            db.AppCodeMethods.Add(method);
            db.SaveChanges();
            db.ExamMethods.Add(new ExamMethod { id_exam = exam, id_app_code_method = method.id_app_code_method, is_active = true });
            db.SaveChanges();
        }

        var held = await Send(client, "PUT", "api/InfoAnalyte/UpdateAnalyte", new { id_info_analyte = glucose, name = "GLUCOSE" });
        Assert.False(held.GetProperty("updated").GetBoolean());
        Assert.Equal($"[{exam}]", held.GetProperty("id_exams").GetRawText());
        Assert.Equal("glucose,urea", Column(await Send(client, "GET", "api/InfoAnalyte/ListAnalytes")));
        Assert.True((await Send(client, "PUT", "api/InfoAnalyte/UpdateAnalyte?valid_updated=true", new { id_info_analyte = glucose, name = "GLUCOSE" })).GetProperty("updated").GetBoolean());
        Assert.True((await Send(client, "PUT", "api/InfoAnalyte/UpdateCharacteristic", new { id_info_analyte = color, name = "colour" })).GetProperty("updated").GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "PUT", "api/InfoAnalyte/UpdateCharacteristic", new { id_info_analyte = urea, name = "x" }));

        Assert.Equal("GLUCOSE,urea", Column(await Send(client, "GET", "api/InfoAnalyte/ListAnalytes")));
        Assert.Equal("GLUCOSE", Column(await Send(client, "GET", $"api/InfoAnalyte/ListFromExam/{exam}")));
        Assert.Equal("urea", Column(await Send(client, "GET", $"api/InfoAnalyte/ListFromExamMethods/{exam}")));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "DELETE", $"api/InfoAnalyte/{glucose}"));
        await Send(client, "DELETE", $"api/InfoAnalyte/{aspect}");
        Assert.Equal("colour", Column(await Send(client, "GET", "api/InfoAnalyte/ListCharacteristics")));
    }

    [Fact]
    public async Task Imaging_results_are_captured_and_released_by_nim()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exams = Exams(api, 2);
        using (var db = api.Context())
        {
            var order = new WorkOrder { nim = "N1", id_patient = 5 };
            db.WorkOrder.Add(order);
            db.SaveChanges();
            db.WorkOrderExam.AddRange(exams.Select(e => new WorkOrderExam { id_work_order = order.id_work_order, id_exam = e }));
            db.SaveChanges();
        }

        Assert.Equal(",", Column((await Send(client, "GET", "api/Imagenology/GetDataFromNim/N1")).GetProperty("exams"), "result"));
        await Send(client, "POST", "api/Imagenology/CaptureResultsFromNim", new { nim = "N1", id_exam = exams[0], result = "normal" });
        await Send(client, "POST", "api/Imagenology/CaptureResultsFromNim", new { nim = "N1", id_exam = exams[1], result = "fracture" });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Imagenology/CaptureResultsFromNim", new { nim = "N1", id_exam = 99, result = "x" }));
        await Send(client, "GET", "api/Imagenology/ReleaseExamFromNim/N1");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", "api/Imagenology/ReleaseExamFromNim/N1"));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Imagenology/CaptureResultsFromNim", new { nim = "N1", id_exam = exams[0], result = "changed" }));

        var outside = api.CreateClient();
        Assert.Equal(HttpStatusCode.Unauthorized, await Status(outside, "GET", "api/Imagenology/GetDataFromNim2/N1?token=wrong"));
        var data = await Send(outside, "GET", $"api/Imagenology/GetDataFromNim2/N1?{Token}");
        Assert.Equal(5, data.GetProperty("id_patient").GetInt32());
        Assert.Equal("normal,fracture", Column(data.GetProperty("exams"), "result"));
        var list = await Send(outside, "GET", $"api/Imagenology/ListExamsImagenoly?{Token}");
        Assert.Equal("N1,N1", Column(list, "nim"));
        Assert.All(list.EnumerateArray(), x => Assert.Equal(JsonValueKind.String, x.GetProperty("released_at").ValueKind));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/Imagenology/GetDataFromNim/N9"));
    }

    [Fact]
    public async Task Outside_laboratories_keep_their_tests_price_history_and_receiving_branches()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var (north, south) = Pair(await Branches(client, "north", "south"));
        var exams = Exams(api, 2);
        await Send(client, "POST", "api/ExternalLaboratories/Create", new { name = "LabA", email = "a@lab" });
        await Send(client, "POST", "api/ExternalLaboratories/Create", new { name = "LabB" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/ExternalLaboratories/Create", new { name = "LabA" }));
        var (labA, labB) = Pair(Ids(await Send(client, "GET", "api/ExternalLaboratories/List"), "id_external_laboratory"));
        await Send(client, "PUT", "api/ExternalLaboratories/Update", new { id_external_laboratory = labB, name = "LabC" });
        Assert.Equal("a@lab", (await Send(client, "GET", $"api/ExternalLaboratories/ExternalLaboratoryById/{labA}")).GetProperty("email").GetString());

        const string tests = "api/ExternalLaboratoryTests/";
        await Send(client, "POST", tests + "CreateExternalTest", new[] {
            new { id_external_laboratory = labA, id_exam = exams[0], code = "A1", price = 100m, receptions = new[] { north } },
            new { id_external_laboratory = labA, id_exam = exams[1], code = "A2", price = 50m, receptions = new[] { north, south } } });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", tests + "CreateExternalTest", new[] { new { id_external_laboratory = labA, id_exam = exams[0], code = "A3" } }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", tests + "CreateExternalTest", new[] { new { id_external_laboratory = 99, id_exam = exams[0], code = "A3" } }));
        var ids = Ids(await Send(client, "GET", tests + $"List/{labA}"), "id_external_laboratory_test");
        await Send(client, "PUT", tests + "UpdateExternalTest", new[] { new { id_external_laboratory_test = ids[0], code = "A1b", price = 120m, receptions = new[] { south } } });

        var list = await Send(client, "GET", tests + $"List/{labA}");
        Assert.Equal("A1b,A2", Column(list, "code"));
        Assert.Equal(new[] { 120m, 50m }, list.EnumerateArray().Select(x => x.GetProperty("price").GetDecimal()));
        Assert.Equal("north,south", Column(list[0].GetProperty("receptions"), "branch"));
        Assert.Equal(new[] { 120m, 50m }, (await Send(client, "GET", $"api/ExternalLaboratories/GetTestExternalLaboratory/{labA}")).EnumerateArray().Select(x => x.GetProperty("price").GetDecimal()));
        using (var db = api.Context())
            Assert.Equal(2, db.ExternalLaboratoryTestPrices.Count(x => x.id_external_laboratory_test == ids[0]));

        await Send(client, "DELETE", tests + $"DeleteTestReception/{list[0].GetProperty("receptions")[0].GetProperty("id_external_laboratory_test_reception").GetInt32()}");
        await Send(client, "DELETE", tests + $"DeleteTest/{ids[1]}");
        list = await Send(client, "GET", tests + $"List/{labA}");
        Assert.Equal("A1b", Column(list, "code"));
        Assert.Equal("south", Column(list[0].GetProperty("receptions"), "branch"));
        await Send(client, "DELETE", $"api/ExternalLaboratories/{labB}");
        Assert.Equal("LabA", Column(await Send(client, "GET", "api/ExternalLaboratories/List")));
    }

    [Fact]
    public async Task A_branch_sends_each_exam_to_one_other_branch()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var b = await Branches(client, "north", "south", "west");
        var (north, south, west) = (b[0], b[1], b[2]);
        var exams = Exams(api, 3);
        const string url = "api/ExamBranchesMaquila/";
        await Send(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = south, id_exams = new[] { exams[0], exams[1] } });
        await Send(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = west, id_exams = new[] { exams[2] } });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = north, id_exams = exams }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = 99, id_exams = exams }));
        Assert.Equal("south,south,west", Column(await Send(client, "GET", url + $"List/{north}"), "branch_destination"));

        await Send(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = west, id_exams = new[] { exams[1], exams[2] } });
        Assert.Equal("south,west,west", Column(await Send(client, "GET", url + $"List/{north}"), "branch_destination"));
        await Send(client, "POST", url + "SetCurrentExamsMaquila", new { id_branch = north, id_branch_destination = south, id_exams = Array.Empty<int>() });
        await Send(client, "DELETE", url + $"{north}/{west}/{exams[2]}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", url + $"{north}/{west}/{exams[2]}"));
        Assert.Equal($"{exams[1]}", Column(await Send(client, "GET", url + $"List/{north}"), "id_exam"));
        Assert.Equal(0, (await Send(client, "GET", url + $"List/{south}")).GetArrayLength());
    }
}
