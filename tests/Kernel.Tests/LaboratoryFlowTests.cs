/*
 * Runs two end-to-end flows through the API on a new KernelApi host. The first builds a branch,
 * exam, analyte, default rate and price, then takes one order through capture, validation,
 * release, result printing and an invoice preview, feeding ids from each response into the next
 * call. The second prices orders under a company agreement with volume ranges. It then checks the
 * AgreementTransaction rows in the database before and after a cancellation.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Kernel.Entities.Configuration;
using Kernel.Entities.Configuration.CfdiCatalogs;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class LaboratoryFlowTests
{
    [Fact]
    public async Task An_order_priced_from_its_exams_has_its_results_released_printed_and_invoiced()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context())
        {
            // Seeds directly a pay method, document type, coin and CFDI use, each with id 1, which
            // the order payment and invoice preview name.
            db.AddRange(new PayMethod { id_pay_method = 1, name = "Cash" }, new TypeDocument { id_type_document = 1, code = "I", name = "Ingreso" }, new Coins { id_coin = 1, code = "MXN" },
                new UseCfdi { id_use_cfdi = 1, code = "G03" });
            await db.SaveChangesAsync();
        }
        int Id(JsonElement x, string name) => x.GetProperty(name).GetInt32();
        // The branch is posted as a form rather than JSON; later calls take it to have id 1.
        var branch = await client.PostAsync("api/Branch/Create", new FormUrlEncodedContent(new Dictionary<string, string> { ["code"] = "01", ["name"] = "Centro", ["cp"] = "6000" }));
        Assert.True(branch.IsSuccessStatusCode);
        var exam = Id(await Send(client, "POST", "api/Exam", new { code = "GLU", name = "Glucose", individual_sale = true, is_simple = true }), "id_exam");
        // Adds one analyte to the exam, shown with one decimal.
        await Send(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new[] { new { id_exam = exam, name = "glucose", id_type_analyte = 1, decimals = 1 } });
        var analyte = Id((await Send(client, "GET", $"api/Exam/GetAnalytesFromExam/{exam}"))[0], "id_analyte");
        // The exam's price of 100 is set in the default rate, and GetPriceFromExam is expected to
        // return it for the patient.
        await Send(client, "POST", "api/Rate/Create", new { name = "public", is_default = true });
        var rate = Id((await Send(client, "GET", "api/Rate/List"))[0], "id_rate");
        await Send(client, "POST", "api/Price/Create", new { id_rate = rate, id_exam = exam, price = 100, delivery_time = 24 });
        // The birthday is 30 years before today, so the patient's age is the same on any run date.
        var patient = Id(await Send(client, "POST", "api/Patient", new { name = "Ana", birthday = DateTime.Today.AddYears(-30) }), "id_patient");
        Assert.Equal(100m, (await Send(client, "GET", $"api/Exam/GetPriceFromExam/{exam},1,1,{patient},0,0,true")).GetProperty("price").GetDecimal());

        // Creates a single-exam order paid in full with 100 through pay method 1.
        var order = await Send(client, "POST", "api/WorkOrder/Create", new { id_patient = patient, id_branch = 1, id_commercial_line = 1, tests = new[] { new { id_exam = exam } }, payments = new[] { new { id_pay_method = 1, amount = 100 } } });
        Assert.Equal(100m, order.GetProperty("total").GetDecimal());
        // Result printing later asks for the nim and password returned with the order.
        var (nim, password) = (order.GetProperty("nim").GetString(), order.GetProperty("password").GetString());
        // The result goes through capture of 90.0, then validation and release; ReleaseAll must
        // list the captured work order exam as released.
        var woe = Id((await Send(client, "POST", "api/Exam/GetCaptureResults", new { nim })).GetProperty("exams")[0], "id_work_order_exam");
        await Send(client, "POST", "api/Exam/SaveCaptureResults", new { id_work_order_exam = woe, analytes = new[] { new { id_analyte = analyte, number = 90.0 } } });
        await Send(client, "POST", "api/Exam/ValidateExam", new { id_work_order_exam = woe });
        Assert.Equal(woe, (await Send(client, "POST", "api/Exam/ReleaseAll", new { id_work_order = Id(order, "id_work_order") })).GetProperty("released")[0].GetInt32());

        // The sheet is asked for with the order's nim and password and must come back as a
        // one-page PDF.
        var results = await client.PostAsJsonAsync("api/PrintResult/DownloadSheetResults", new { nim, password, type = 0 });
        using (var pdf = PdfReader.Open(await results.Content.ReadAsStreamAsync(), PdfDocumentOpenMode.ReadOnly))
            Assert.Equal(1, pdf.PageCount);
        // Opens series A for branch 1 and document type 1 before the preview.
        await Send(client, "POST", "api/SettingsSeriesFolios/Create", new { id_branch = 1, id_type_document = 1, serie = "A", folio = 1, status = true });
        var invoice = await Send(client, "POST", "api/Invoice/Create?is_preview=true", new { id_branch = 1, type_invoice = "P", id_type_document = 1, id_coin = 1, id_pay_method = 1, id_use_cfdi = 1, work_orders = new[] { Id(order, "id_work_order") } });
        // 100 plus 16% tax gives 116.
        Assert.Equal(116m, invoice.GetProperty("total").GetDecimal());
    }

    [Fact]
    public async Task An_agreement_order_takes_the_agreed_price_less_its_volume_range_and_charges_the_period()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        using (var db = api.Context())
        {
            // Seeds financing method 1 and patient 1, which the agreement and the orders name by
            // id.
            db.AddRange(new FinancingMethods { id_financing_methods = 1 }, new Patient { id_patient = 1, name = "Ana" });
            await db.SaveChangesAsync();
        }
        int Id(JsonElement x, string name) => x.GetProperty(name).GetInt32();
        var exam = Id(await Send(client, "POST", "api/Exam", new { code = "GLU", name = "Glucose", individual_sale = true, is_simple = true }), "id_exam");
        var company = Id(await Send(client, "POST", "api/Company/Create", new { code = "A1", name = "Alpha", rfc = "RA1", type_client = 1 }), "id_company");
        // Sets an agreed price of 100 with two volume ranges: the first exam in the period gets
        // 10% off and the second to ninth 20%.
        await Send(client, "POST", "api/Agreement/Create", new { id_company = company, code = "AG1", id_financing_methods = 1, tests = new[] { new { id_exam = exam, price = 100, ranges = new[] { new { min = 1, max = 1, percentage = 10 }, new { min = 2, max = 9, percentage = 20 } } } } });
        var agreement = Id((await Send(client, "GET", "api/Agreement/List"))[0], "id_agreement");
        // Activates the agreement before any order uses it.
        await Send(client, "PUT", "api/Agreement/UpdateStatus", new { id_agreement = agreement, status = true });

        // Each call creates a new one-exam order for patient 1 under the agreement.
        Task<JsonElement> Order() => Send(client, "POST", "api/WorkOrder/Create", new { id_patient = 1, id_company = company, id_agreement = agreement, id_branch = 1, id_commercial_line = 1, tests = new[] { new { id_exam = exam } } });
        // Tuple elements are evaluated left to right, so the first order is volume 1 at 100 − 10%
        // = 90 and the second is volume 2 at 100 − 20% = 80.
        Assert.Equal((90m, 80m), ((await Order()).GetProperty("total").GetDecimal(), (await Order()).GetProperty("total").GetDecimal()));
        using var check = api.Context();
        // Four transactions are charged to the agreement for the two orders, summing to 90 + 80 =
        // 170.
        Assert.Equal((4, 170m), (check.AgreementTransaction.Count(t => t.id_agreement == agreement), check.AgreementTransaction.Where(t => t.id_agreement == agreement).Sum(t => t.amount)));
        // Two of those transactions reference a WorkOrderDiscount row, one for each order's range
        // discount.
        Assert.Equal(2, check.AgreementTransaction.Count(t => t.id_work_order_discount != null && check.WorkOrderDiscount.Any(d => d.id_work_order_discount == t.id_work_order_discount)));
        // Cancels the second order, which has id 2 as the second order created in this new
        // database.
        await Send(client, "PUT", "api/WorkOrder/CancelWorkOrder", new { id_work_order = 2, reason = "duplicate" });
        // The Sum runs a new query against the database, so it sees the cancellation: only the
        // first order's 90 is left charged.
        Assert.Equal(90m, check.AgreementTransaction.Where(t => t.id_agreement == agreement).Sum(t => t.amount));
    }
}
