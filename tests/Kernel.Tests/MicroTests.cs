/*
 * Tests the microbiology endpoints end to end on a new KernelApi host per test. They cover the
 * simple catalogues, sample searches, sites and their areas, antibiograms linked to antibiotics,
 * bacteria and cultures, bacterium result capture and validation, and determination quotes with
 * their sampling, PDF and mail. Ids are read back from create responses or list routes and fed
 * into later calls, so each test depends on the order its rows were created in. Quotes seeds the
 * two quotes that the last three tests share, which the API numbers DET-000001 and DET-000002.
 */
using System.Net;
using System.Net.Http.Json;
using Kernel.Entities.Configuration;
using Kernel.Entities.Configuration.Micro;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class MicroTests
{
    /// <summary>
    /// Posts the body and reads the new row's id from the named property.
    /// </summary>
    private static async Task<int> Id(HttpClient client, string url, object body, string id) => (await Send(client, "POST", url, body)).GetProperty(id).GetInt32();

    /// <summary>
    /// Lists the rows at url and returns the named id of each, in list order.
    /// </summary>
    private static async Task<int[]> Ids(HttpClient client, string url, string id) => (await Send(client, "GET", url)).EnumerateArray().Select(x => x.GetProperty(id).GetInt32()).ToArray();

    /// <summary>
    /// The is var pattern always matches, so this just names the list and returns its first two
    /// ids; fewer than two rows throw IndexOutOfRangeException.
    /// </summary>
    private static async Task<(int, int)> Two(HttpClient client, string url, string id) => await Ids(client, url, id) is var ids ? (ids[0], ids[1]) : default;

    /// <summary>
    /// Some controllers create at their root and others at /Create, so the second value is appended
    /// to the create route; the third is each catalogue's id property.
    /// </summary>
    [Theory]
    [InlineData("Antibiotic", "", "id_mic_antibiotic")]
    [InlineData("Morphology", "", "id_mic_morphology")]
    [InlineData("CatNom", "", "id_mic_nom")]
    [InlineData("Thermometers", "", "id_thermometer")]
    [InlineData("SampleMic", "", "id_mic_sample")]
    [InlineData("TypeSamples", "/Create", "id_mic_type_sample")]
    [InlineData("Sites", "/Create", "id_mic_site")]
    public async Task Micro_catalogue_adds_renames_lists_and_deletes(string controller, string create, string id)
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var url = "api/" + controller;
        await Send(client, "POST", url + create, new { name = "first" });
        await Send(client, "POST", url + create, new { name = "second" });
        // The test relies on the list returning rows in creation order, so ids[0] is "first" and
        // ids[1] is "second".
        var ids = await Ids(client, url + "/List", id);
        // Uses a dictionary because the id property's name changes with the catalogue, which an
        // anonymous type cannot express.
        await Send(client, "PUT", url + "/Update", new Dictionary<string, object> { [id] = ids[0], ["name"] = "renamed" });
        await Send(client, "DELETE", $"{url}/{ids[1]}");

        Assert.Equal("renamed", Column(await Send(client, "GET", url + "/List")));
        // Deleting or renaming the already deleted row is NotFound.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"{url}/{ids[1]}"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "PUT", url + "/Update", new Dictionary<string, object> { [id] = ids[1], ["name"] = "gone" }));
    }

    [Theory]
    [InlineData("SampleMic", "", "SearchSampleMic")]
    [InlineData("TypeSamples", "/Create", "SearchTypeSample")]
    public async Task Micro_samples_and_sample_types_are_found_by_part_of_the_name(string controller, string create, string search)
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        // Two of the names contain "agua", one with a capital A.
        foreach (var name in new[] { "agua potable", "suelo", "Agua residual" })
            await Send(client, "POST", $"api/{controller}{create}", new { name });

        // The search ignores case. A query with no match returns no rows, which Column turns into
        // an empty string.
        Assert.Equal("agua potable,Agua residual", Column(await Send(client, "GET", $"api/{controller}/{search}?query=agua")));
        Assert.Equal("", Column(await Send(client, "GET", $"api/{controller}/{search}?query=aire")));
    }

    [Fact]
    public async Task Site_areas_are_listed_by_site_and_need_one()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var plant = await Id(client, "api/Sites/Create", new { name = "plant", address = "road 1" }, "id_mic_site");
        var store = await Id(client, "api/Sites/Create", new { name = "store" }, "id_mic_site");
        var kitchen = await Id(client, "api/SitesAreas/Create", new { id_mic_site = plant, name = "kitchen" }, "id_mic_site_area");
        await Send(client, "POST", "api/SitesAreas/Create", new { id_mic_site = plant, name = "cellar" });
        // Moves kitchen from plant to store and renames it counter.
        await Send(client, "PUT", "api/SitesAreas/Update", new { id_mic_site_area = kitchen, id_mic_site = store, name = "counter" });

        // After the move, each site's list shows only its own areas.
        Assert.Equal("cellar", Column(await Send(client, "GET", $"api/SitesAreas/List/{plant}")));
        Assert.Equal("counter", Column(await Send(client, "GET", $"api/SitesAreas/List/{store}")));
        // An area on a site that does not exist is NotFound.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/SitesAreas/Create", new { id_mic_site = 99, name = "yard" }));
        await Send(client, "DELETE", $"api/SitesAreas/{kitchen}");
        // Without a site id, List shows every remaining area.
        Assert.Equal("cellar", Column(await Send(client, "GET", "api/SitesAreas/List")));
    }

    [Fact]
    public async Task Antibiograms_bacteria_and_cultures_keep_their_links()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        await Send(client, "POST", "api/Antibiotic", new { name = "ampicillin" });
        await Send(client, "POST", "api/Antibiotic", new { name = "vancomycin" });
        var (amp, van) = await Two(client, "api/Antibiotic/List", "id_mic_antibiotic");
        // gram negative holds ampicillin and vancomycin, gram positive only vancomycin; each
        // bacterium starts with one antibiogram.
        await Send(client, "POST", "api/Antibiogram", new { name = "gram negative", antibiotics = new[] { amp, van } });
        await Send(client, "POST", "api/Antibiogram", new { name = "gram positive", antibiotics = new[] { van } });
        var (neg, pos) = await Two(client, "api/Antibiogram/List", "id_mic_antibiogram");
        await Send(client, "POST", "api/Bacterium", new { name = "E. coli", antibiograms = new[] { neg } });
        await Send(client, "POST", "api/Bacterium", new { name = "S. aureus", antibiograms = new[] { pos } });
        var (coli, aureus) = await Two(client, "api/Bacterium/List", "id_mic_bacterium");
        // Update replaces E. coli's antibiograms with both.
        await Send(client, "PUT", "api/Bacterium/Update", new { id_mic_bacterium = coli, name = "E. coli", antibiograms = new[] { neg, pos } });
        // The culture takes both bacteria; then ampicillin and S. aureus are deleted.
        await Send(client, "POST", "api/Culture", new { name = "blood", bacteria = new[] { coli, aureus } });
        await Send(client, "DELETE", $"api/Antibiotic/{amp}");
        await Send(client, "DELETE", $"api/Bacterium/{aureus}");

        var antibiograms = await Send(client, "GET", $"api/Antibiogram/GetAntibiogramFromBacterium/{coli}");
        // Deleting ampicillin removed it from gram negative, so both antibiograms now hold just
        // vancomycin; "antibiotics" comes back as raw JSON array text.
        Assert.Equal("gram negative,gram positive", Column(antibiograms));
        Assert.Equal($"[{van}],[{van}]", Column(antibiograms, "antibiotics"));
        // S. aureus's link to gram positive still answers after the bacterium was deleted.
        Assert.Equal("gram positive", Column(await Send(client, "GET", $"api/Antibiogram/GetAntibiogramFromBacterium/{aureus}")));
        // The culture keeps E. coli and drops the deleted S. aureus.
        Assert.Equal($"[{coli}]", Column(await Send(client, "GET", "api/Culture/List"), "bacteria"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "PUT", "api/Culture/Update", new { id_mic_culture = 9, name = "urine" }));
    }

    [Fact]
    public async Task Identification_tests_are_listed()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context())
        {
            // Identification tests are seeded straight into the database and expected back in
            // insertion order.
            db.AddRange(new IdentificationTest { name = "catalase" }, new IdentificationTest { name = "oxidase" });
            await db.SaveChangesAsync();
        }
        Assert.Equal("catalase,oxidase", Column(await Send(client, "GET", "api/IdentificationTest/List")));
    }

    [Fact]
    public async Task Bacterium_results_are_captured_validated_by_the_user_and_removed_from_the_capture()
    {
        using var api = new KernelApi();
        // A non-admin user signs in, and the validations later record this user's id.
        var client = await api.SignedIn(admin: false);
        await Send(client, "POST", "api/Bacterium", new { name = "E. coli" });
        await Send(client, "POST", "api/Bacterium", new { name = "S. aureus" });
        var bacteria = await Ids(client, "api/Bacterium/List", "id_mic_bacterium");
        int[] woe;
        int growth;
        using (var db = api.Context())
        {
            // The exam is saved first so its generated id_exam exists for the analyte and the
            // order rows; the second SaveChanges fills in the generated ids that are read back.
            var exam = db.Add(new Exam()).Entity;
            db.AddRange(new Patient { id_patient = 1 }, new WorkOrder { id_work_order = 1, id_patient = 1, nim = "M1" });
            db.SaveChanges();
            var analyte = db.Add(new Analyte { id_exam = exam.id_exam }).Entity;
            var rows = new[] { new WorkOrderExam { id_work_order = 1, id_exam = exam.id_exam }, new WorkOrderExam { id_work_order = 1, id_exam = exam.id_exam } };
            db.AddRange(rows);
            db.SaveChanges();
            (woe, growth) = (rows.Select(r => r.id_work_order_exam).ToArray(), analyte.id_analyte);
        }
        // Saves one text result for the growth analyte on a work order exam, either for a
        // bacterium or, with null, for the exam itself.
        Task Capture(int exam, int? id_mic_bacterium, string text) => Send(client, "POST", "api/Exam/SaveCaptureResults", new { id_work_order_exam = exam, id_mic_bacterium, analytes = new[] { new { id_analyte = growth, text } } });
        // woe[0] gets results for both bacteria and one without a bacterium; woe[1] gets one for
        // the first bacterium.
        await Capture(woe[0], bacteria[0], "R");
        await Capture(woe[0], bacteria[1], "S");
        await Capture(woe[0], null, "G");
        await Capture(woe[1], bacteria[0], "I");
        var exams = (await Send(client, "POST", "api/Exam/GetCaptureResults", new { nim = "M1" })).GetProperty("exams");
        // The capture lists each exam's own row first, then one row per bacterium. For woe[0] that
        // is the plain row (G), bacterium 0 (R) and bacterium 1 (S); for woe[1] it is the plain
        // row with no text, then bacterium 0 (I).
        Assert.Equal($",{bacteria[0]},{bacteria[1]},,{bacteria[0]}|G,R,S,,I", Column(exams, "id_mic_bacterium") + "|" + string.Join(",", exams.EnumerateArray().Select(e => Column(e.GetProperty("analytes"), "text"))));

        // Only woe[1] is validated, so ReleaseAll releases it alone.
        await Send(client, "POST", "api/Bacterium/ValidateBacterium", new { id_work_order_exam = woe[1] });
        Assert.Equal($"[{woe[1]}]", (await Send(client, "POST", "api/Exam/ReleaseAll", new { id_work_order = 1 })).GetProperty("released").ToString());
        // Once the exam is released, validating it again or removing its bacterium is a Conflict.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Bacterium/ValidateBacterium", new { id_work_order_exam = woe[1] }));
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", $"api/Bacterium/DeleteBacteriumInCapture/{woe[1]}/{bacteria[0]}"));
        // Validates woe[0], then removes its bacterium 1 result.
        await Send(client, "POST", "api/Bacterium/ValidateBacterium", new { id_work_order_exam = woe[0] });
        await Send(client, "GET", $"api/Bacterium/DeleteBacteriumInCapture/{woe[0]}/{bacteria[1]}");

        using (var db = api.Context())
        {
            // Single succeeds because the signed-in user is the only user in the database.
            var user = db.Users.Single().id_user;
            Assert.Equal(new int?[] { user, null, user }, db.WorkOrderExamAnalyte.OrderBy(x => x.id_work_order_exam_analyte).Select(x => x.id_user_validation).ToArray());
            // In capture order the result rows were R, S, G and I; with S removed, the bacteria
            // left are bacterium 0, none and bacterium 0.
            Assert.Equal(new int?[] { bacteria[0], null, bacteria[0] }, db.WorkOrderExamResult.OrderBy(x => x.id_work_order_exam_result).Select(x => x.id_mic_bacterium).ToArray());
        }
        // Removing the same result again is NotFound, as is validating a work order exam past the
        // last seeded one.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Bacterium/DeleteBacteriumInCapture/{woe[0]}/{bacteria[1]}"));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Bacterium/ValidateBacterium", new { id_work_order_exam = woe[1] + 1 }));
    }

    private static async Task<(int water, int soil)> Quotes(HttpClient client)
    {
        // Creates two sample types, then the hotel quote: 150.5 × 2 + 300 × 1 = 601, with two
        // water samples.
        var water = await Id(client, "api/TypeSamples/Create", new { name = "water" }, "id_mic_type_sample");
        var soil = await Id(client, "api/TypeSamples/Create", new { name = "soil" }, "id_mic_type_sample");
        await Send(client, "POST", "api/QuoterDeterminations", new
        {
            name = "Hotel Sol", email = "hotel@sol.mx", date_sampling = "2026-03-10",
            determinations = new[] { new { name = "coliforms", price = 150.5, quantity = 2 }, new { name = "salmonella", price = 300.0, quantity = 1 } },
            type_samples = new[] { new { id_mic_type_sample = water, quantity = 2 } }
        });
        // The farm quote has moulds at 80 × 1, no sample types and no email.
        await Send(client, "POST", "api/QuoterDeterminations", new { name = "Farm", date_sampling = "2026-03-20", determinations = new[] { new { name = "moulds", price = 80, quantity = 1 } } });
        return (water, soil);
    }

    [Fact]
    public async Task Determination_quotes_are_priced_changed_found_and_listed_by_dates()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var (water, soil) = await Quotes(client);
        // Codes follow creation order, so the hotel quote is DET-000001.
        var hotel = await Send(client, "GET", "api/QuoterDeterminations/FindQuoter/DET-000001");
        Assert.Equal(601, hotel.GetProperty("total").GetDecimal());
        Assert.Equal("coliforms,salmonella", Column(hotel.GetProperty("determinations")));
        // The update replaces the farm quote's lines and sample types and moves its sampling date
        // to April.
        await Send(client, "PUT", "api/QuoterDeterminations/Update", new
        {
            id_quoter_determination = 2, name = "Farm", date_sampling = "2026-04-01",
            determinations = new[] { new { name = "moulds", price = 80, quantity = 3 } }, type_samples = new[] { new { id_mic_type_sample = soil, quantity = 1 } }
        });

        var farm = await Send(client, "GET", "api/QuoterDeterminations/FindQuoter/DET-000002");
        // 80 × 3 = 240, and soil is now its only sample type.
        Assert.Equal(240, farm.GetProperty("total").GetDecimal());
        Assert.Equal($"{soil}", Column(farm.GetProperty("type_samples"), "id_mic_type_sample"));
        // Only the hotel quote's sampling date, March 10, still falls in March.
        Assert.Equal("DET-000001", Column(await Send(client, "GET", "api/QuoterDeterminations/ListQuoter/2026-03-01/2026-03-31"), "code"));
        // With no dates ListMic returns both quotes, farm first; a date_to in 2020 excludes both.
        Assert.Equal("Farm,Hotel Sol", Column(await Send(client, "GET", "api/QuoterDeterminations/ListMic")));
        Assert.Equal("", Column(await Send(client, "GET", "api/QuoterDeterminations/ListMic?date_to=2020-01-01")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/QuoterDeterminations/FindQuoter/DET-000009"));
        // A quote naming a sample type that does not exist is NotFound.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/QuoterDeterminations", new { name = "x", type_samples = new[] { new { id_mic_type_sample = 99, quantity = 1 } } }));
        // Updating the farm quote left the hotel quote's water type untouched.
        Assert.Equal(water, (await Send(client, "GET", "api/QuoterDeterminations/FindQuoter/DET-000001")).GetProperty("type_samples")[0].GetProperty("id_mic_type_sample").GetInt32());
    }

    [Fact]
    public async Task A_quote_sampling_keeps_its_samples_and_signature()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var (water, soil) = await Quotes(client);
        // Creates the site, the area and the first thermometer (id 1) that the samples point at.
        var site = await Id(client, "api/Sites/Create", new { name = "hotel" }, "id_mic_site");
        var pool = await Id(client, "api/SitesAreas/Create", new { id_mic_site = site, name = "pool" }, "id_mic_site_area");
        await Send(client, "POST", "api/Thermometers", new { name = "T-1", serial_number = "A1" });
        // The signature bytes are sent as Base64 and expected back unchanged from GetPictureFirm.
        var firm = new byte[] { 137, 80, 78, 71, 1, 2, 3 };

        // No sampling is saved yet, so the quote has no samples.
        Assert.Equal(0, (await Send(client, "GET", "api/QuoterDeterminations/DetailQuoter/DET-000001")).GetProperty("samples").GetArrayLength());
        var saved = await Send(client, "POST", "api/QuoterDeterminations/SaveQuoter", new
        {
            id_quoter_determination = 1, id_mic_site = site, date = "2026-03-10T09:00:00", firm_image = Convert.ToBase64String(firm),
            samples = new[] { new { id_mic_type_sample = water, id_mic_site_area = pool, id_thermometer = 1, temperature = 4.5, description = "pool" }, new { id_mic_type_sample = water, id_mic_site_area = pool, id_thermometer = 1, temperature = 6.0, description = "tap" } }
        });
        // The sampling id and the second sample's id come from the save response.
        var sampling = saved.GetProperty("id_mic_sampling").GetInt32();
        var sample = saved.GetProperty("samples")[1].GetProperty("id_mic_detail_sample").GetInt32();
        // Changes that second sample to soil with the description garden.
        await Send(client, "POST", "api/QuoterDeterminations/SaveIndividualSample", new { id_mic_detail_sample = sample, id_mic_sampling = sampling, id_mic_type_sample = soil, description = "garden" });

        var detail = await Send(client, "GET", "api/QuoterDeterminations/DetailQuoter/DET-000001");
        Assert.Equal("pool,garden", Column(detail.GetProperty("samples"), "description"));
        // The detail's "firm" names the stored signature, and GetPictureFirm returns its bytes.
        var response = await client.GetAsync($"api/QuoterDeterminations/GetPictureFirm/{detail.GetProperty("firm").GetString()}");
        Assert.Equal(firm, await response.Content.ReadAsByteArrayAsync());
        // Reads the first sample at sample − 1, so the test relies on the two samples having
        // consecutive ids.
        var data = await Send(client, "GET", $"api/QuoterDeterminations/GetDataDetailSample/{sample - 1}");
        // The first sample's data joins the quote code, the names of its type, area and
        // thermometer, and its temperature.
        Assert.Equal("DET-000001 water pool T-1 4.5", string.Join(" ", new[] { "code", "type_sample", "site_area", "thermometer", "temperature" }.Select(x => data.GetProperty(x).ToString())));
        // Sampling 9 and detail sample 99 do not exist.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/QuoterDeterminations/SaveIndividualSample", new { id_mic_sampling = 9, id_mic_type_sample = soil }));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", "api/QuoterDeterminations/GetDataDetailSample/99"));
    }

    [Fact]
    public async Task A_quote_is_a_PDF_or_goes_by_mail()
    {
        var port = ConsoleProgram.FreePort();
        // Starts the SMTP sink directly rather than through StandIn; the finally block kills it.
        using var sink = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("/usr/bin/python3", $"-u -m aiosmtpd -n -l 127.0.0.1:{port}") { RedirectStandardOutput = true });
        try
        {
            using var api = new KernelApi(new() { ["Email:Port"] = $"{port}" });
            var client = await api.SignedIn(admin: false);
            await Quotes(client);
            // Asks for quote 1's document, either as a PDF or by mail.
            Task<HttpResponseMessage> Document(bool send_email) => client.PostAsync("api/QuoterDeterminations/CreateDocumentQuoter", JsonContent.Create(new { id_quoter = 1, send_email }));
            using (var document = PdfReader.Open(await (await Document(false)).Content.ReadAsStreamAsync(), PdfDocumentOpenMode.ReadOnly))
                Assert.Equal(1, document.PageCount);

            // Mailing answers with a text confirmation. The sink's output is then read until a
            // line holding "Total", which must carry 601.00.
            Assert.Equal("Correo enviado", await (await Document(true)).Content.ReadAsStringAsync());
            string line;
            while (!(line = await sink.StandardOutput.ReadLineAsync()).Contains("Total")) { }
            Assert.Contains("601.00", line);
            // The farm quote has no email, and mailing it is a Conflict.
            Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/QuoterDeterminations/CreateDocumentQuoter", new { id_quoter = 2, send_email = true }));
        }
        finally { sink.Kill(); }
    }
}
