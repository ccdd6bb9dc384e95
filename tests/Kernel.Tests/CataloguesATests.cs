/*
 * Drives catalogue endpoints of the kernel API end to end. Each test starts its own KernelApi host
 * and gets a client that is signed in as admin, as a regular user, or anonymous. It then runs
 * create, update, list and delete calls through Send, which yields the JSON body, and Status,
 * which yields only the HTTP status code for expected failures. Column results are compared with
 * comma-joined values in the order the endpoint returns them.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Entities.Configuration;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class CataloguesATests
{
    /// <summary>
    /// Each row gives a controller, its update and list route suffixes, and its key column; an
    /// empty suffix means PUT and GET go to the base route itself.
    /// </summary>
    [Theory]
    [InlineData("Areas", "/Update", "/List", "id_area")]
    [InlineData("Rooms", "/Update", "/List", "id_room")]
    [InlineData("Departaments", "/Update", "/List", "id_departament")]
    [InlineData("Materials", "/Update", "/List", "id_material")]
    [InlineData("Transport", "", "", "id_transport")]
    [InlineData("TypeTransports", "", "", "id_type_transport")]
    [InlineData("Units", "", "", "id_unit")]
    [InlineData("TypePrecodedTexts", "", "", "id_type_precoded_text")]
    public async Task Catalogue_adds_renames_lists_and_deletes(string controller, string update, string list, string id)
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var url = "api/" + controller;
        await Send(client, "POST", url, new { name = "first" });
        await Send(client, "POST", url, new { name = "second" });
        // The ids are taken in list order, so ids[0] is expected to be "first" and ids[1]
        // "second".
        var ids = (await Send(client, "GET", url + list)).EnumerateArray().Select(x => x.GetProperty(id).GetInt32()).ToArray();
        // A dictionary is used because the key column's name changes per theory row, and an
        // anonymous type cannot take a computed property name.
        await Send(client, "PUT", url + update, new Dictionary<string, object> { [id] = ids[0], ["name"] = "renamed" });
        await Send(client, "DELETE", $"{url}/{ids[1]}");

        // Only "renamed" may remain, because ids[0] was renamed and ids[1] was deleted; this holds
        // only if the list held just these two rows.
        Assert.Equal("renamed", Column(await Send(client, "GET", url + list)));
        // A second delete of the same id must give 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"{url}/{ids[1]}"));
    }

    [Fact]
    public async Task Preparations_are_listed_by_transport_type()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var cold = (await Send(client, "POST", "api/TypeTransports", new { name = "cold" })).GetProperty("id_type_transport").GetInt32();
        var dry = (await Send(client, "POST", "api/TypeTransports", new { name = "dry" })).GetProperty("id_type_transport").GetInt32();
        var ice = (await Send(client, "POST", "api/PreparationTypeTransports", new { id_type_transport = cold, name = "ice" })).GetProperty("id_preparation_type_transport").GetInt32();
        await Send(client, "POST", "api/PreparationTypeTransports", new { id_type_transport = cold, name = "gel" });
        await Send(client, "POST", "api/PreparationTypeTransports", new { id_type_transport = dry, name = "bag" });
        // One PUT both moves ice from cold to dry and renames it box, so cold should keep only
        // gel.
        await Send(client, "PUT", "api/PreparationTypeTransports", new { id_preparation_type_transport = ice, id_type_transport = dry, name = "box" });

        Assert.Equal("gel", Column(await Send(client, "GET", $"api/TypeTransports/GetPreparations/{cold}")));
        // box comes before bag, matching creation order rather than the order the rows joined dry.
        Assert.Equal("box,bag", Column(await Send(client, "GET", $"api/TypeTransports/GetPreparations/{dry}")));
        await Send(client, "DELETE", $"api/PreparationTypeTransports/{ice}");
        Assert.Equal("gel,bag", Column(await Send(client, "GET", "api/PreparationTypeTransports")));
    }

    [Fact]
    public async Task Unit_conversions_link_units_and_convert_values_both_ways()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var (kg, g, lb) = ((await Send(client, "POST", "api/Units", new { name = "kg" })).GetProperty("id_unit").GetInt32(),
            (await Send(client, "POST", "api/Units", new { name = "g" })).GetProperty("id_unit").GetInt32(),
            (await Send(client, "POST", "api/Units", new { name = "lb" })).GetProperty("id_unit").GetInt32());
        // The factor starts at 100 and is raised to 1000 below; the conversions show that the
        // update was saved.
        var kg_g = (await Send(client, "POST", "api/UnitConversions", new { id_unit_from = kg, id_unit_to = g, factor = 100 })).GetProperty("id_unit_conversion").GetInt32();
        await Send(client, "POST", "api/UnitConversions", new { id_unit_from = kg, id_unit_to = lb, factor = 2.2 });
        // A second kg to g link conflicts even with another factor, so each unit pair can be
        // linked only once.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/UnitConversions", new { id_unit_from = kg, id_unit_to = g, factor = 5 }));
        await Send(client, "PUT", "api/UnitConversions", new { id_unit_conversion = kg_g, id_unit_from = kg, id_unit_to = g, factor = 1000 });

        Assert.Equal("g,lb", Column(await Send(client, "GET", "api/UnitConversions"), "unit_to"));
        Assert.Equal("g,lb", Column(await Send(client, "GET", $"api/UnitConversions/GetLinkedUnits/{kg}")));
        // Posts one conversion and reads the value field as a double. Because ContinueWith reads
        // t.Result, a failed Send surfaces as an AggregateException when awaited.
        Task<double> Convert(int from, int to, double value) => Send(client, "POST", "api/UnitConversions/ConvertUnits", new { id_unit_from = from, id_unit_to = to, value })
            .ContinueWith(t => t.Result.GetProperty("value").GetDouble());
        // Forward use multiplies: 2 kg times 1000 gives 2000 g.
        Assert.Equal(2000, await Convert(kg, g, 2));
        // Reverse use divides by the same factor: 500 g divided by 1000 gives 0.5 kg, so no g to
        // kg link is needed.
        Assert.Equal(0.5, await Convert(g, kg, 500));
        Assert.Equal(2.2, await Convert(kg, lb, 0));
        // g and lb share no direct link, and the 404 shows the endpoint does not chain through kg.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/UnitConversions/ConvertUnits", new { id_unit_from = g, id_unit_to = lb, value = 1 }));
        await Send(client, "DELETE", $"api/UnitConversions/{kg_g}");
        Assert.Equal("lb", Column(await Send(client, "GET", "api/UnitConversions"), "unit_to"));
    }

    [Fact]
    public async Task Precoded_texts_keep_their_order_and_the_analyte_texts_are_replaced()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var type = (await Send(client, "POST", "api/TypePrecodedTexts", new { name = "serology" })).GetProperty("id_type_precoded_text").GetInt32();
        var ids = new List<int>();
        foreach (var text in new[] { "positive", "negative", "doubtful" })
            ids.Add((await Send(client, "POST", "api/PrecodedTexts", new { id_type_precoded_text = type, text })).GetProperty("id_precoded_text").GetInt32());
        // Only ids[0] (order 3) and ids[2] (order 1) get an explicit order; the assertions below
        // expect ids[1] to take the free slot 2.
        await Send(client, "POST", $"api/PrecodedTexts/UpdateListOrderPrecodedText/{type}", new[] { new { id_precoded_text = ids[0], order = 3 }, new { id_precoded_text = ids[2], order = 1 } });
        await Send(client, "PUT", "api/PrecodedTexts", new { id_precoded_text = ids[1], id_type_precoded_text = type, text = "not reactive" });
        // type + 1 names a type not created here, so the reorder is rejected with 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", $"api/PrecodedTexts/UpdateListOrderPrecodedText/{type + 1}", new[] { new { id_precoded_text = ids[0], order = 1 } }));

        Assert.Equal("doubtful,not reactive,positive", Column(await Send(client, "GET", $"api/PrecodedTexts/GetFromTypePrecodedText/{type}"), "text"));
        Assert.Equal("1,2,3", Column(await Send(client, "GET", $"api/PrecodedTexts/ListOrderPrecodedText/{type}"), "order"));
        // Analyte 7 first gets all three texts, then only ids[0] and ids[1]; the second call
        // replaces the first set instead of adding to it.
        await Send(client, "POST", "api/PrecodedTexts/CreateOrUpdateAvailables", new { id_analyte = 7, ids_precoded_text = ids });
        await Send(client, "POST", "api/PrecodedTexts/CreateOrUpdateAvailables", new { id_analyte = 7, ids_precoded_text = ids.Take(2) });
        // Deleting the text also removes it from the analyte's list, leaving only positive there.
        await Send(client, "DELETE", $"api/PrecodedTexts/{ids[1]}");
        Assert.Equal("positive", Column(await Send(client, "GET", "api/PrecodedTexts/ListPrecodedTextFromAnalyte/7"), "text"));
        Assert.Equal("doubtful,positive", Column(await Send(client, "GET", "api/PrecodedTexts"), "text"));
    }

    [Fact]
    public async Task Pay_methods_and_return_reasons_are_listed_where_they_show()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: false);
        await Send(client, "POST", "api/PayMethod/Create", new { name = "cash", visibility_work_order = true, visibility_invoice = true });
        await Send(client, "POST", "api/PayMethod/Create", new { name = "card", visibility_work_order = true });
        await Send(client, "POST", "api/PayMethod/Create", new { name = "transfer", visibility_invoice = true });
        // The unfiltered list is expected to end with card, because transfer is not visible on
        // work orders.
        var card = (await Send(client, "GET", "api/PayMethod/List")).EnumerateArray().Last().GetProperty("id_pay_method").GetInt32();
        // This update omits visibility_work_order, so card loses work-order visibility; that is
        // why the next unfiltered list holds only cash.
        await Send(client, "PUT", "api/PayMethod/Update", new { id_pay_method = card, name = "debit card", visibility_invoice = true });
        Assert.Equal("cash", Column(await Send(client, "GET", "api/PayMethod/List")));
        // With visibility_work_order=false the work-order flag no longer narrows the result, and
        // all three rows are visible on invoices.
        Assert.Equal("cash,debit card,transfer", Column(await Send(client, "GET", "api/PayMethod/List?visibility_work_order=false&visibility_invoice=true")));
        await Send(client, "DELETE", $"api/PayMethod/{card}");
        Assert.Equal("cash,transfer", Column(await Send(client, "GET", "api/PayMethod/List?visibility_work_order=false")));

        await Send(client, "POST", "api/ReturnReason", new { name = "broken tube", is_sample = true, is_send = true });
        await Send(client, "POST", "api/ReturnReason", new { name = "wrong patient", is_work_order = true });
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "PUT", "api/ReturnReason/Update", new { id_return_reason = 9, name = "x" }));
        // Id 2 is the second reason created here; the update renames it and adds tracking.
        await Send(client, "PUT", "api/ReturnReason/Update", new { id_return_reason = 2, name = "wrong name", is_work_order = true, is_tracking = true });
        Assert.Equal("broken tube", Column(await Send(client, "GET", "api/ReturnReason/List?is_sample=true&is_send=true")));
        Assert.Equal("wrong name", Column(await Send(client, "GET", "api/ReturnReason/List?is_tracking=true")));
        await Send(client, "DELETE", "api/ReturnReason/1");
        Assert.Equal("wrong name", Column(await Send(client, "GET", "api/ReturnReason/List")));
    }

    [Fact]
    public async Task Social_genders_are_added_and_blood_types_come_from_the_database()
    {
        using var api = new KernelApi();
        // CreateClient gives an anonymous client, so these endpoints need no sign-in.
        var client = api.CreateClient();
        await Send(client, "POST", "api/SocialGender", new { name = "woman" });
        await Send(client, "POST", "api/SocialGender", new { name = "non-binary" });
        Assert.Equal("woman,non-binary", Column(await Send(client, "GET", "api/SocialGender/List")));
        // Blood types are written through the database context and saved before the list request,
        // because no create call is used for them.
        using (var db = api.Context())
        {
            db.BloodType.AddRange(new BloodType { name = "O+" }, new BloodType { name = "AB-" });
            db.SaveChanges();
        }
        Assert.Equal("O+,AB-", Column(await Send(client, "GET", "api/BloodType/List")));
    }
}
