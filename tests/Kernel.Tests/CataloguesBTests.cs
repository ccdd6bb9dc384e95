/*
 * Checks more catalogue endpoints: cancellation reasons, racks, sellers, printer points, survey
 * questions, reference lists and LOINC codes. Each test builds its own KernelApi host. Where rows
 * are seeded straight through api.Context(), SaveChanges runs before any request reads them.
 * Assertions compare comma-joined columns from Column and status codes from Status. The Id helper
 * turns a listed name into its key, so updates and deletes can target rows whose ids no create
 * call returned.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Entities.Configuration;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class CataloguesBTests
{
    /// <summary>
    /// Returns the key of the first row whose name matches exactly; First throws
    /// InvalidOperationException when no row matches, which fails the test.
    /// </summary>
    static int Id(JsonElement rows, string name, string id) => rows.EnumerateArray().First(x => x.GetProperty("name").GetString() == name).GetProperty(id).GetInt32();

    [Fact]
    public async Task Cancellation_reasons_are_managed_and_uploaded_from_csv()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        var url = "api/CancellationReazonSample/";
        await Send(client, "POST", url + "Create", new { name = "hemolysed" });
        await Send(client, "POST", url + "Create", new { name = "clotted" });
        // A repeated name is rejected with 409.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", url + "Create", new { name = "clotted" }));
        var list = await Send(client, "GET", url + "List");
        // Both ids come from the snapshot read before the update and delete.
        await Send(client, "PUT", url + "Update", new { id_cancellation_reazon_sample = Id(list, "hemolysed", "id_cancellation_reazon_sample"), name = "lipemic" });
        await Send(client, "DELETE", url + "Delete/" + Id(list, "clotted", "id_cancellation_reazon_sample"));
        // The CSV has a header, a name already present, a quoted name followed by an extra column,
        // a CRLF line end, and wrong tube twice. The expected list shows each name added once, the
        // quotes dropped and the extra column ignored.
        var form = new MultipartFormDataContent { { new StringContent("name\nlipemic\n\"no label\",x\r\nwrong tube\nwrong tube\n"), "file", "reasons.csv" } };
        // PostAsync is called directly because the body is multipart form data with a file part
        // named file, not JSON.
        Assert.True((await client.PostAsync(url + "UploadCancellationReazon", form)).IsSuccessStatusCode);

        Assert.Equal("lipemic,no label,wrong tube", Column(await Send(client, "GET", url + "List")));
    }

    [Fact]
    public async Task Racks_are_managed_found_and_finished_once()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        await Send(client, "POST", "api/Rack", new { code = "R1", name = "first" });
        await Send(client, "POST", "api/Rack", new { code = "R2", name = "second" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Rack", new { code = "R2", name = "again" }));
        var r2 = (await Send(client, "GET", "api/Rack/GetRackFromCode/R2")).GetProperty("id_rack").GetInt32();
        var r1 = Id(await Send(client, "GET", "api/Rack/List"), "first", "id_rack");
        // The update changes the code, so R2 no longer finds any rack.
        await Send(client, "PUT", "api/Rack/Update", new { id_rack = r2, code = "R3", name = "third" });
        await Send(client, "GET", $"api/Rack/FinishRack/{r2}");
        // A rack can be finished only once: the second call returns 409, and finished_at is set by
        // the first.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", $"api/Rack/FinishRack/{r2}"));
        await Send(client, "DELETE", $"api/Rack/{r1}");

        var rack = await Send(client, "GET", $"api/Rack/GetRackFromId/{r2}");
        Assert.Equal(("R3", "third"), (rack.GetProperty("code").GetString(), rack.GetProperty("name").GetString()));
        Assert.NotEqual(JsonValueKind.Null, rack.GetProperty("finished_at").ValueKind);
        Assert.Equal("R3", Column(await Send(client, "GET", "api/Rack/List"), "code"));
        // The rack coded R1 was deleted, so a lookup by that code gives 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/Rack/GetRackFromCode/R1"));
    }

    [Fact]
    public async Task Sellers_and_printer_points_are_managed()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        await Send(client, "POST", "api/Seller/Create", new { name = "Ana", email = "ana@lab.test" });
        await Send(client, "POST", "api/Seller/Create", new { name = "Luis" });
        var sellers = await Send(client, "GET", "api/Seller/List");
        await Send(client, "PUT", "api/Seller", new { id_seller = Id(sellers, "Ana", "id_seller"), name = "Ana", email = "ana@new.test" });
        await Send(client, "DELETE", $"api/Seller/{Id(sellers, "Luis", "id_seller")}");
        Assert.Equal("ana@new.test", Column(await Send(client, "GET", "api/Seller/List"), "email"));
        // sellers still holds the deleted row, so Id can find its id again; the second delete
        // returns 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Seller/{Id(sellers, "Luis", "id_seller")}"));

        var hall = (await Send(client, "POST", "api/PrinterPoints", new { name = "hall", username = "Hall" })).GetProperty("id_printer_point").GetInt32();
        var lab = (await Send(client, "POST", "api/PrinterPoints", new { name = "lab", username = "lab" })).GetProperty("id_printer_point").GetInt32();
        // Usernames clash regardless of case: hall conflicts with Hall on create, and HALL
        // conflicts when updating a different point.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/PrinterPoints", new { name = "other", username = "hall" }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "PUT", "api/PrinterPoints", new { id_printer_point = lab, name = "lab", username = "HALL" }));
        // A printer point without a username is rejected with 400.
        Assert.Equal(HttpStatusCode.BadRequest, await Status(client, "POST", "api/PrinterPoints", new { name = "nameless" }));
        await Send(client, "PUT", "api/PrinterPoints", new { id_printer_point = lab, name = "lab 2", username = "lab2" });
        await Send(client, "DELETE", $"api/PrinterPoints/{hall}");
        Assert.Equal("lab2", Column(await Send(client, "GET", "api/PrinterPoints"), "username"));
    }

    [Fact]
    public async Task Survey_questions_are_set_up_shown_and_answered()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        await Send(client, "POST", "api/SatisfactionQuestion/CreateQuestion", new[] { new { question = "Waiting time?" }, new { question = "Staff?" } });
        var questions = (await Send(client, "GET", "api/SatisfactionQuestion/ListPaintQuestion")).EnumerateArray().Select(x => x.GetProperty("id_satisfaction_question").GetInt32()).ToArray();
        await Send(client, "POST", "api/SatisfactionQuestion/SaveAnswerSurvey", new { id_work_order = 7, answers = new[] { new { id_satisfaction_question = questions[0], answer = "5" }, new { id_satisfaction_question = questions[1], answer = "4" } } });
        // This survey mixes a valid question with unknown id 99 and omits id_work_order. It
        // returns 404, and the database check below shows none of its answers was stored, not even
        // the valid one.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/SatisfactionQuestion/SaveAnswerSurvey", new { answers = new[] { new { id_satisfaction_question = questions[0], answer = "1" }, new { id_satisfaction_question = 99, answer = "1" } } }));

        using var context = api.Context();
        // Joins answers to questions to build question:answer:work order for each stored answer.
        Assert.Equal("Waiting time?:5:7,Staff?:4:7", string.Join(",", context.SatisfactionAnswer.Join(context.SatisfactionQuestion, a => a.id_satisfaction_question, q => q.id_satisfaction_question, (a, q) => $"{q.question}:{a.answer}:{a.id_work_order}")));
    }

    [Fact]
    public async Task Reference_lists_and_methods_are_listed()
    {
        using var api = new KernelApi();
        using (var context = api.Context())
        {
            context.Municipality.AddRange(new Municipality { id_state = 1, name = "Centro" }, new Municipality { id_state = 2, name = "Norte" }, new Municipality { id_state = 1, name = "Sur" });
            context.FinancingMethods.AddRange(new FinancingMethods { name = "SALDO" }, new FinancingMethods { name = "CREDITO" });
            context.UseCfdi.AddRange(new UseCfdi { code = "G03", name = "Gastos" }, new UseCfdi { code = "S01", name = "Sin efectos" });
            context.TypeRates.AddRange(new TypeRates { name = "public" }, new TypeRates { name = "company" });
            context.WorkOrderPriority.AddRange(new WorkOrderPriority { name = "normal" }, new WorkOrderPriority { name = "urgent" });
            context.PrintType.AddRange(new PrintType { name = "ticket" }, new PrintType { name = "result" });
            context.CompanyTurn.AddRange(new CompanyTurn { name = "mining" }, new CompanyTurn { name = "health" });
            context.Additional.AddRange(new Additional { name = "home visit", price = 150 }, new Additional { name = "copy", price = 20 });
            context.SaveChanges();
        }
        var client = await api.SignedIn(admin: false);
        // List/1 filters municipalities by id_state, which leaves Centro and Sur.
        Assert.Equal("Centro,Sur", Column(await Send(client, "GET", "api/Municipality/List/1")));
        Assert.Equal("SALDO,CREDITO", Column(await Send(client, "GET", "api/FinancingMethods/GetFinancing")));
        Assert.Equal("G03,S01", Column(await Send(client, "GET", "api/UseCfdi/List"), "code"));
        Assert.Equal("public,company", Column(await Send(client, "GET", "api/TypeRate/List")));
        Assert.Equal("normal,urgent", Column(await Send(client, "GET", "api/WorkOrderPriority/ListPriority")));
        Assert.Equal("ticket,result", Column(await Send(client, "GET", "api/PrintType/List")));
        Assert.Equal("mining,health", Column(await Send(client, "GET", "api/CompanyTurn/List")));
        // Additional/List is a POST: id_additional=0 returns every row, while 2 returns only the
        // row with that key, copy being the second one added.
        Assert.Equal("home visit,copy", Column(await Send(client, "POST", "api/Additional/List?id_additional=0")));
        Assert.Equal("copy", Column(await Send(client, "POST", "api/Additional/List?id_additional=2")));

        await Send(client, "POST", "api/Method/Create", new { name = "ELISA" });
        await Send(client, "POST", "api/Method/Create", new { name = "PCR" });
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Method/Create", new { name = "PCR" }));
        Assert.Equal("ELISA,PCR", Column(await Send(client, "GET", "api/Method/List")));
    }

    [Fact]
    public async Task Loinc_codes_are_searched_and_printed_as_barcodes()
    {
        using var api = new KernelApi();
        using (var context = api.Context())
        {
            context.Loinc.AddRange(new Loinc { loinc_num = "2345-7", long_common_name = "Glucose [Mass/volume] in Serum or Plasma" }, new Loinc { loinc_num = "718-7", long_common_name = "Hemoglobin [Mass/volume] in Blood" }, new Loinc { loinc_num = "2339-0", long_common_name = "Glucose [Mass/volume] in Blood" });
            context.LoincEs.Add(new LoincEs { loinc_num = "718-7", long_common_name = "Hemoglobina en sangre" });
            context.Mapto.Add(new Mapto { loinc = "2339-0", map_to = "2345-7" });
            context.SaveChanges();
        }
        var client = await api.SignedIn(admin: false);
        var found = await Send(client, "GET", "api/Loincs/Search?query=glucose");
        // The search matches long_common_name without regard to case and returns both glucose
        // codes, with 2339-0 first even though it was added last.
        Assert.Equal("2339-0,2345-7", Column(found, "loinc_num"));
        // 2339-0 maps to 2345-7 through the Mapto row, and 2345-7 has no mapping, which gives the
        // empty entry after the comma.
        Assert.Equal("2345-7,", Column(found, "map_to"));
        // HEMOGLOBINA appears only in the LoincEs name, so Spanish names are searched as well.
        Assert.Equal("718-7", Column(await Send(client, "GET", "api/Loincs/Search?query=HEMOGLOBINA"), "loinc_num"));

        // CodigoBarras returns a file name as plain text; the PDF is opened from Storage/Temp
        // relative to the test's working directory.
        var file = await client.GetStringAsync("api/Loincs/CodigoBarras");
        using var pdf = PdfReader.Open(Path.Combine("Storage", "Temp", file), PdfDocumentOpenMode.ReadOnly);
        Assert.Equal(1, pdf.PageCount);
    }
}
