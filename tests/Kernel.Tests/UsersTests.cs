/*
 * Integration tests for sign-in, users, roles, views, access, the call log and two-factor mail,
 * each run against its own KernelApi. Clients come either from api.SignedIn, which gives an admin
 * or non-admin client that already carries a token, or from api.CreateClient, which sends none.
 * The tests read status codes and JSON bodies. The endpoints for the outside system take the
 * shared token in the query string or path instead of a bearer header.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Entities.Security;

namespace Kernel.Tests;

public class UsersTests
{
    /// <summary>
    /// Awaits the response and then parses its body as a JsonElement, without checking the status
    /// code first.
    /// </summary>
    static async Task<JsonElement> Json(Task<HttpResponseMessage> response) => await (await response).Content.ReadFromJsonAsync<JsonElement>();

    [Fact]
    public async Task An_admin_creates_a_user_who_signs_in_and_a_wrong_password_is_refused()
    {
        using var api = new KernelApi();
        var admin = await api.SignedIn(true);
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("api/Users/Create", new { username = "Ana", password = "secret123", is_admin = true })).StatusCode);

        var client = api.CreateClient();
        // Logs in with the username in lower case although it was created capitalised, so the
        // match ignores case.
        var login = await Json(client.PostAsJsonAsync("api/Users/Login", new { username = "ana", password = "secret123" }));
        Assert.True(login.GetProperty("is_admin").GetBoolean());
        Assert.NotEmpty(login.GetProperty("token").GetString());
        // A wrong password is answered with Forbidden, not Unauthorized.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/Login", new { username = "ana", password = "secret124" })).StatusCode);
    }

    [Fact]
    public async Task A_user_token_opens_user_endpoints_but_not_admin_ones()
    {
        using var api = new KernelApi();
        var user = await api.SignedIn(false);
        // A non-admin token opens the log but gets Forbidden on admin endpoints, while no token at
        // all gets Unauthorized.
        Assert.Equal(HttpStatusCode.OK, (await user.GetAsync("api/Logs/List")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.GetAsync("api/Roles/List")).StatusCode);
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.CreateClient().GetAsync("api/Logs/List")).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await user.PutAsJsonAsync("api/Users/AssingRoles", new { })).StatusCode);
    }

    [Fact]
    public async Task Endpoints_that_change_or_show_records_refuse_anonymous_callers()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        var open = new List<string>();
        // Each entry is a method and a path. Each one is sent with an empty multipart body and no
        // token, and any that does not answer Unauthorized is collected.
        foreach (var call in new[]
        {
            "PUT Agreement/UpdateCategoryLimitCreditAgreement", "GET Agreement/GetAllAgreementsByClient/1", "GET Agreement/GetReportAgreementStatus/1", "DELETE AgreementPayment/1",
            "POST AppCode", "PUT AppCode/UpdateAppCode", "POST Areas", "PUT Areas/Update", "DELETE Areas/1", "POST Branch/UploadBranchCsv", "PUT Company/Update",
            "POST Company/CreateOrUpdateImages", "POST Company/LoadCsvClients", "POST Departaments", "PUT Departaments/Update", "DELETE Departaments/1",
            "POST Doctors", "PUT Doctors/Update", "DELETE Doctors/1", "POST Exam/ReleaseExam", "POST Exam/ReleaseAll", "POST Exam/ValidateProfile", "POST Exam/UploadCsv",
            "GET Exam/DeleteExamIndication/1,1", "POST Exam/CreateOrUpdateExamIndications", "POST Exam/UploadCsvExamIndications", "GET Exam/charthistoricAnalitValues/1/1",
            "GET Exam/DownloadResultsImagenology/1/1", "POST ExamIndication/MassiveUpdate", "POST Machine/UploadCsvMachine", "GET Microsite/GetListPatients?id_company=1",
            "PUT Patient/UpdateTaxInformation", "POST PrecodedTexts/UpdateListOrderPrecodedText/1", "POST PrecodedTexts/CreateOrUpdateAvailables",
            "GET SpecialDiscount/GetInformationById/1", "GET Users", "GET Users/SearchUser?query=a", "PUT Users/Update", "DELETE Users/1", "PUT Users/AssingSections",
            "PUT Users/AssingRoles", "PUT WorkOrder/UpdateStatusWorkOrder", "PUT WorkOrder/CancelWorkOrder", "PUT WorkOrder/SaveDevolution",
            "POST Antibiogram", "PUT Antibiogram/Update", "DELETE Antibiogram/1", "POST Antibiotic", "PUT Antibiotic/Update", "DELETE Antibiotic/1",
            "POST Bacterium", "PUT Bacterium/Update", "DELETE Bacterium/1", "POST Bacterium/ValidateBacterium", "POST CatNom", "PUT CatNom/Update", "DELETE CatNom/1",
            "POST Culture", "PUT Culture/Update", "DELETE Culture/1", "POST Morphology", "PUT Morphology/Update", "DELETE Morphology/1",
            "POST QuoterDeterminations", "PUT QuoterDeterminations/Update", "POST SampleMic", "PUT SampleMic/Update", "DELETE SampleMic/1",
            "POST Sites/Create", "PUT Sites/Update", "DELETE Sites/1", "POST SitesAreas/Create", "PUT SitesAreas/Update", "DELETE SitesAreas/1",
            "POST Thermometers", "PUT Thermometers/Update", "DELETE Thermometers/1", "POST TypeSamples/Create", "PUT TypeSamples/Update", "DELETE TypeSamples/1"
        })
            if (call.Split(' ') is var c && (await client.SendAsync(new(new HttpMethod(c[0]), "api/" + c[1]) { Content = new MultipartFormDataContent() })).StatusCode != HttpStatusCode.Unauthorized)
                open.Add(call);
        // Asserting on the collected list, instead of inside the loop, reports every open endpoint
        // in one failure.
        Assert.Empty(open);
    }

    [Fact]
    public async Task Users_are_updated_searched_and_deleted()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(true);
        // The user is made through CreateAPI with the shared token, sent here from the admin
        // client.
        await client.PostAsJsonAsync("api/Users/CreateAPI?token=change-me", new { username = "luis", password = "secret123" });
        // Search finds the new user by part of the username.
        var id = (await Json(client.GetAsync("api/Users/SearchUser?query=lu")))[0].GetProperty("id_user").GetInt32();
        await client.PutAsJsonAsync("api/Users/Update", new { id_user = id, name = "Luis Gil", password = "newsecret1" });

        // The first user, the signed-in admin, has no name, so the joined column starts with an
        // empty entry.
        Assert.Equal(",Luis Gil", ApiCalls.Column(await Json(client.GetAsync("api/Users"))));
        // The update replaced the password, so the old one is refused and the new one works.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/Login", new { username = "luis", password = "secret123" })).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("api/Users/Login", new { username = "luis", password = "newsecret1" })).StatusCode);
        await client.DeleteAsync($"api/Users/{id}");
        // After the delete the user can no longer sign in, and a second delete gives NotFound.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/Login", new { username = "luis", password = "newsecret1" })).StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, (await client.DeleteAsync($"api/Users/{id}")).StatusCode);
    }

    [Fact]
    public async Task The_outside_system_manages_its_users_by_its_ids_with_the_api_token()
    {
        using var api = new KernelApi();
        var client = api.CreateClient();
        // A wrong token is refused with Unauthorized.
        Assert.Equal(HttpStatusCode.Unauthorized, (await client.PostAsJsonAsync("api/Users/CreateAPI?token=wrong", new { username = "eva", password = "secret123", id_helen_users = 7 })).StatusCode);
        await client.PostAsJsonAsync("api/Users/CreateAPI?token=change-me", new { username = "eva", password = "secret123", id_helen_users = 7 });
        // This user is created without id_helen_users, and ListAPI leaves it out below.
        await client.PostAsJsonAsync("api/Users/CreateAPI?token=change-me", new { username = "local", password = "secret123" });
        // The update finds the user by id_helen_users, not by id_user.
        await client.PutAsJsonAsync("api/Users/UpdateAPI?token=change-me", new { id_helen_users = 7, email = "eva@lab.mx" });

        var users = await Json(client.GetAsync("api/Users/ListAPI?token=change-me"));
        // Only the user with an outside id is listed, and it carries the new email.
        Assert.Equal(("eva", "eva@lab.mx"), (users.EnumerateArray().Single().GetProperty("username").GetString(), users[0].GetProperty("email").GetString()));
        // The path holds the outside id followed by the token.
        await client.DeleteAsync("api/Users/7/change-me");
        Assert.Empty((await Json(client.GetAsync("api/Users/ListAPI?token=change-me"))).EnumerateArray());
    }

    [Fact]
    public async Task Roles_are_created_updated_listed_and_deleted()
    {
        using var api = new KernelApi();
        var admin = await api.SignedIn(true);
        // Views are written directly to the database; in a fresh database they get ids 1 and 2,
        // which ids_views uses below.
        using (var context = api.Context()) { context.Views.AddRange(new View { name = "Areas", url = "/areas", group = "Catalogs" }, new View { name = "Units", url = "/units", group = "Catalogs" }); context.SaveChanges(); }
        Assert.Equal(2, (await Json(admin.GetAsync("api/Roles/ListViews"))).GetArrayLength());

        await admin.PostAsJsonAsync("api/Roles/Create", new { name = "Clerk", ids_views = new[] { 1 } });
        await admin.PostAsJsonAsync("api/Roles/Create", new { name = "Old" });
        // Role 1 is renamed and given both views, and role 2 is then deleted through a PUT.
        await admin.PutAsJsonAsync("api/Roles/Update/1", new { name = "Clerks", ids_views = new[] { 1, 2 } });
        await admin.PutAsync("api/Roles/Delete/2", null);
        var role = (await Json(admin.GetAsync("api/Roles/List"))).EnumerateArray().Single();
        // Exactly one role remains, and its views come back as an array of ids.
        Assert.Equal(("Clerks", "[1,2]"), (role.GetProperty("name").GetString(), role.GetProperty("ids_views").GetRawText()));
    }

    [Fact]
    public async Task Assigned_roles_and_sections_come_back_at_remote_sign_in_and_open_the_sampling_app()
    {
        using var api = new KernelApi();
        var admin = await api.SignedIn(true);
        // Sampling gets view id 1, which is the only view of the role made next.
        using (var context = api.Context()) { context.Views.AddRange(new View { name = "Sampling", url = "/sampling", group = "Apps" }, new View { name = "Areas", url = "/areas", group = "Catalogs" }); context.SaveChanges(); }
        await admin.PostAsJsonAsync("api/Roles/Create", new { name = "Sampler", ids_views = new[] { 1 } });
        // The new user gets id 2, after the signed-in admin, and AssingRoles and AssingSections
        // below use that id.
        await admin.PostAsJsonAsync("api/Users/Create", new { username = "rita", password = "secret123", card = "C-1" });
        var rita = new { username = "rita", password = "secret123" };
        // Without a role, the sampling sign-in is refused.
        Assert.Equal(HttpStatusCode.Forbidden, (await admin.PostAsJsonAsync("api/Users/LoginSampling", rita)).StatusCode);

        await admin.PutAsJsonAsync("api/Users/AssingRoles", new { id_user = 2, ids_roles = new[] { 1 } });
        await admin.PutAsJsonAsync("api/Users/AssingSections", new { id_user = 2, ids_sections = new[] { 4, 5 } });
        var client = api.CreateClient();
        // Once the role with the sampling view is assigned, LoginSampling returns a token, which
        // this client then sends as a bearer token.
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (await Json(client.PostAsJsonAsync("api/Users/LoginSampling", rita))).GetProperty("token").GetString());
        // LoginRemote takes no body; it answers for the token's user with the assigned sections
        // and the role's views.
        var remote = await Json(client.PostAsync("api/Users/LoginRemote", null));
        Assert.Equal("[4,5]", remote.GetProperty("sections").GetRawText());
        Assert.Equal("/sampling", remote.GetProperty("access")[0].GetProperty("views").EnumerateArray().Single().GetProperty("url").GetString());
        // The role opens only sampling, so both tracking sign-ins, by password and by card, are
        // refused.
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/LoginTracking", rita)).StatusCode);
        Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/LoginTrackingFromCard", new { card = "C-1" })).StatusCode);
    }

    [Fact]
    public async Task Access_remembers_each_users_view_and_lists_the_views_they_lack()
    {
        using var api = new KernelApi();
        var admin = await api.SignedIn(true);
        var user = await api.SignedIn(false);
        using (var context = api.Context()) { context.Views.Add(new View { name = "Areas", url = "areas", group = "Catalogs" }); context.SaveChanges(); }
        // The current view is stored per user, so only this caller's value changes.
        await user.PostAsync("api/Access/SetCurrentView/areas", null);

        Assert.Equal("areas", await user.GetStringAsync("api/Access/GetCurrentView"));
        // The admin never set a view, so the value is empty.
        Assert.Equal("", await admin.GetStringAsync("api/Access/GetCurrentView"));
        // The non-admin lacks the areas view, so it is listed as missing, while the admin is
        // missing none.
        Assert.Equal("areas", (await Json(user.GetAsync("api/Access/GetMissingUrls")))[0].GetProperty("url").GetString());
        Assert.Empty((await Json(admin.GetAsync("api/Access/GetMissingUrls"))).EnumerateArray());
    }

    [Fact]
    public async Task The_log_lists_the_calls_by_filter_and_page()
    {
        using var api = new KernelApi();
        var user = await api.SignedIn(false);
        await user.GetAsync("api/Users/SearchUser?query=x");
        await user.GetAsync("api/Users/SearchUser?query=y");
        // Filtering by path keeps the two SearchUser calls. With one per page, page 2 holds the
        // query x call, so the newest call comes first.
        var page = await Json(user.GetAsync("api/Logs/List?path=SearchUser&page=2&page_size=1"));
        Assert.Equal(2, page.GetProperty("total").GetInt32());
        Assert.Equal("/api/Users/SearchUser?query=x", page.GetProperty("data")[0].GetProperty("path").GetString());
        // Method and status filters combine, and the first matching row has method POST.
        Assert.Equal("POST", (await Json(user.GetAsync("api/Logs/List?status_code=200&method=POST"))).GetProperty("data")[0].GetProperty("method").GetString());
    }

    [Fact]
    public async Task A_two_factor_user_gets_a_code_by_mail_and_trades_it_for_a_token()
    {
        // FreePort picks a port for a local SMTP sink started with Python's aiosmtpd module. The
        // -u flag keeps its output unbuffered so each printed line can be read at once, and -n
        // stops it changing user.
        var port = ConsoleProgram.FreePort();
        using var sink = Process.Start(new ProcessStartInfo("/usr/bin/python3", $"-u -m aiosmtpd -n -l 127.0.0.1:{port}") { RedirectStandardOutput = true });
        try
        {
            // Points the API's mail settings at the sink's port.
            using var api = new KernelApi(new() { ["Email:Port"] = $"{port}" });
            var client = api.CreateClient();
            // With two_factor set, Login withholds the token and a code is mailed instead.
            await client.PostAsJsonAsync("api/Users/CreateAPI?token=change-me", new { username = "tom", password = "secret123", email = "tom@lab.mx", two_factor = true });
            var login = await Json(client.PostAsJsonAsync("api/Users/Login", new { username = "tom", password = "secret123" }));
            Assert.Equal(JsonValueKind.Null, login.GetProperty("token").ValueKind);

            string line;
            // Reads the sink's output until the mail line that holds the code; the last six
            // characters of that line are the code.
            while (!(line = await sink.StandardOutput.ReadLineAsync()).Contains("code is")) { }
            // A wrong code is refused with Forbidden.
            Assert.Equal(HttpStatusCode.Forbidden, (await client.PostAsJsonAsync("api/Users/ValidateToken", new { username = "tom", code = "x" })).StatusCode);
            var token = (await Json(client.PostAsJsonAsync("api/Users/ValidateToken", new { username = "tom", code = line[^6..] }))).GetProperty("token").GetString();

            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // The token obtained with the code works as a bearer token and can be refreshed into a
            // new one.
            Assert.NotEmpty((await Json(client.PostAsync("api/Users/Refresh", null))).GetProperty("token").GetString());
        }
        finally { sink.Kill(); }
    }
}
