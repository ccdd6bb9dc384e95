/*
 * End-to-end tests of the exam API, each against a fresh KernelApi signed in as admin. They use
 * the Send and Status helpers from ApiCalls, and Column to join one property of the returned rows.
 * Exams and analytes are created through the API. Prices, patients and work orders are put
 * straight into the database with api.Context(), and the tests assert on the ids those rows
 * receive. The tests cover exam listing, analyte configuration, formulas, pricing, result capture
 * and release, imaging files and CSV import.
 */
using System.Net;
using System.Text.Json;
using Kernel.Entities.Configuration;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using static Kernel.Tests.ApiCalls;

namespace Kernel.Tests;

public class ExamTests
{
    /// <summary>
    /// Creates a simple, individually sold exam named "exam " plus its code, and returns the
    /// id_exam from the response.
    /// </summary>
    private static async Task<int> Exam(HttpClient client, string code, bool is_micro = false) =>
        (await Send(client, "POST", "api/Exam", new { code, name = "exam " + code, individual_sale = true, is_micro, is_simple = true })).GetProperty("id_exam").GetInt32();

    // A number analyte with a range for adults and its alerts, a second one, and their ratio as a formula.
    private static async Task<int[]> Analytes(HttpClient client, int exam)
    {
        // One range covers ages 0 to 36500 days for every gender, with normal values 4–10, a
        // number alert at 2–20 and one text alert.
        var ranges = new[] { new { days_from = 0, days_to = 36500, min = 4, max = 10, text = "4 - 10", number_alerts = new[] { new { min = 2, max = 20 } }, text_alerts = new[] { new { text = "hemolyzed" } } } };
        await Send(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new object[]
        {
            new { id_exam = exam, name = "glucose", id_type_analyte = 1, decimals = 1, ranges, custom_values = new[] { new { min = 100, max = 1000, text = "very high" } } },
            new { id_exam = exam, name = "insulin", id_type_analyte = 1 }
        });
        // Read back right after the first post, so ids holds glucose then insulin.
        var ids = (await Send(client, "GET", $"api/Exam/GetAnalytesFromExam/{exam}")).EnumerateArray().Select(x => x.GetProperty("id_analyte").GetInt32()).ToArray();
        await Send(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new[] { new { id_exam = exam, name = "ratio", id_type_analyte = 2, decimals = 2, formula = $"[{ids[0]}] / [{ids[1]}]" } });
        // The ratio is not read back: its id is taken as insulin's plus one, which holds only
        // while ids are given out in sequence.
        return ids.Append(ids[1] + 1).ToArray();
    }

    [Fact]
    public async Task Exams_are_created_listed_by_filter_updated_and_deleted()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var blood = await Exam(client, "BH");
        var urine = await Exam(client, "EGO");
        await Exam(client, "CULT", is_micro: true);
        // A second exam with an existing code is refused with 409.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Exam", new { code = "BH", name = "again" }));
        await Send(client, "PUT", "api/Exam/Update", new { id_exam = urine, code = "EGO", name = "urinalysis", is_referenced = true, individual_sale = true });

        // The default listing leaves out micro exams, so CULT is missing here. urinalysis shows
        // the name set by the update.
        Assert.Equal("exam BH,urinalysis", Column((await Send(client, "GET", "api/Exam/List?page=1&page_size=5")).GetProperty("data")));
        Assert.Equal("exam CULT", Column((await Send(client, "GET", "api/Exam/List?is_micro=true")).GetProperty("data")));
        // total counts every match, 3 including the micro exam, even though a page holds only 2.
        Assert.Equal(3, (await Send(client, "GET", "api/Exam/List?show_also_micro=true&page_size=2")).GetProperty("total").GetInt32());
        // Only urinalysis was marked is_referenced, and it matches the query "urin".
        Assert.Equal("urinalysis", Column(await Send(client, "GET", "api/Exam/GetReferencedTest?query=urin")));
        // The list leaves out the exam given in the route.
        Assert.Equal("exam BH,exam CULT", Column(await Send(client, "GET", $"api/Exam/ListSimpleExams/{urine}")));
        // BH has no analytes yet, and the strict read answers 409.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", $"api/Exam/GetExam/{blood}?validation_strict=true"));
        // No external laboratory with id 9 exists.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Exam/UpdateDefaultExternalLaboratory/{blood},9"));

        await Send(client, "DELETE", $"api/Exam/{blood}");
        // ListDetail includes micro exams; BH is gone after the delete, and deleting it again
        // gives 404.
        Assert.Equal("exam CULT,urinalysis", Column(await Send(client, "GET", "api/Exam/ListDetail")));
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Exam/{blood}"));
    }

    [Fact]
    public async Task Analytes_keep_their_ranges_alerts_custom_values_order_and_formula()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exam = await Exam(client, "QS");
        var ids = await Analytes(client, exam);
        // A range whose days_from (9) is past its days_to (1) is refused.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new[] { new { id_exam = exam, name = "bad", ranges = new[] { new { days_from = 9, days_to = 1 } } } }));
        // A formula referring to an analyte id that does not exist (999) is refused.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new[] { new { id_exam = exam, name = "bad", id_type_analyte = 2, formula = "[999] * 2" } }));

        var range = (await Send(client, "GET", $"api/Exam/GetAnalyteAgeGenderRangesFromAnalyte/{ids[0]}"))[0];
        // The alert limit 20 posted in Analytes comes back on the range.
        Assert.Equal(20, range.GetProperty("number_alerts")[0].GetProperty("max").GetDecimal());
        Assert.Equal("hemolyzed", Column(await Send(client, "GET", $"api/Exam/GetAnalyteTextAlerts/{ids[0]}"), "text"));
        Assert.Equal("very high", Column(await Send(client, "GET", $"api/Exam/GetAnalyteNumberCustomValues/{ids[0]}"), "text"));
        Assert.Equal($"[{ids[0]}] / [{ids[1]}]", (await Send(client, "GET", $"api/Exam/GetAnalyteComplex/{ids[2]}")).GetProperty("formula").GetString());
        // The complex analyte lists the two analytes its formula refers to.
        Assert.Equal("glucose,insulin", Column((await Send(client, "GET", $"api/Exam/GetDataAnalyteComplex/{ids[2]}")).GetProperty("analytes")));
        var type = (await Send(client, "POST", "api/TypePrecodedTexts", new { name = "aspect" })).GetProperty("id_type_precoded_text").GetInt32();
        foreach (var text in new[] { "clear", "cloudy" }) await Send(client, "POST", "api/PrecodedTexts", new { id_type_precoded_text = type, text });
        // Id 2 is "cloudy" only because the two texts were just created in order in a fresh
        // database.
        await Send(client, "POST", "api/PrecodedTexts/CreateOrUpdateAvailables", new { id_analyte = ids[0], ids_precoded_text = new[] { 2 } });
        // GetPrecodedTexts returns the text linked to the analyte (cloudy), and
        // GetAvailablesPrecodedText returns the one left over (clear).
        Assert.Equal("cloudy|clear", Column(await Send(client, "GET", $"api/Exam/GetPrecodedTexts/{ids[0]}"), "text") + "|" + Column(await Send(client, "GET", $"api/Exam/GetAvailablesPrecodedText/{ids[0]}"), "text"));

        await Send(client, "POST", "api/Exam/OrderAnalytes", new[] { new { id_analyte = ids[1], order = 1, group_name = "hormones" }, new { id_analyte = ids[0], order = 2, group_name = "hormones" } });
        // Ordered analytes come first, by order; ratio has no order and ends the list.
        Assert.Equal("insulin,glucose,ratio", Column(await Send(client, "GET", $"api/Exam/GetAnalytesFromExam/{exam}")));
        // ratio has no group, which yields an empty second group_name after the comma.
        Assert.Equal("hormones,", Column(await Send(client, "GET", $"api/Exam/GetGroupAnalytes/{exam}"), "group_name"));

        // Every number analyte has a range only once insulin gets one; then a strict read serves the exam.
        await Send(client, "GET", $"api/Exam/UpdateCompleteExam/{exam}");
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "GET", $"api/Exam/GetExam/{exam}?validation_strict=true"));
        // The update sends id_analyte, order and type again so that insulin keeps its place and
        // stays a number analyte while it gains a range.
        await Send(client, "POST", "api/Exam/CreateOrUpdateAnalytes", new[] { new { id_analyte = ids[1], id_exam = exam, name = "insulin", id_type_analyte = 1, order = 1, ranges = new[] { new { days_from = 0, days_to = 36500, min = 2, max = 25 } } } });
        await Send(client, "GET", $"api/Exam/UpdateCompleteExam/{exam}");
        Assert.True((await Send(client, "GET", $"api/Exam/ValidReleaseExam/{exam}")).GetProperty("valid").GetBoolean());

        // The id comes from the range read before, which belongs to glucose.
        var id_range = range.GetProperty("id_analyte_age_gender_range").GetInt32();
        await Send(client, "DELETE", $"api/Exam/DeleteAnalyteAgeGenderRange/{id_range}");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "DELETE", $"api/Exam/DeleteAnalyteAgeGenderRange/{id_range}"));
        Assert.Empty((await Send(client, "GET", $"api/Exam/GetAnalyteAgeGenderRangesFromAnalyte/{ids[0]}")).EnumerateArray());
        // Deleting insulin is allowed even though the ratio formula refers to it.
        await Send(client, "DELETE", $"api/Exam/DeleteAnalyte/{ids[1]}");
        Assert.Equal("glucose,ratio", Column(await Send(client, "GET", $"api/Exam/GetAnalytesFromExam/{exam}")));
    }

    [Fact]
    public async Task Formulas_are_validated_and_tested()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exam = await Exam(client, "QS");
        var ids = await Analytes(client, exam);
        // ValidarFormula returns the bracketed variables it finds; here 1 and 2, in order of
        // appearance.
        var ok = await Send(client, "POST", "api/Exam/ValidarFormula", new { formula = "Round([1] * 2, 1) + Sqrt([2])" });
        Assert.True(ok.GetProperty("valid").GetBoolean());
        Assert.Equal("1,2", string.Join(",", ok.GetProperty("variables").EnumerateArray()));
        // An unknown function and an unbalanced parenthesis are both reported as invalid rather
        // than as errors.
        Assert.False((await Send(client, "POST", "api/Exam/ValidarFormula", new { formula = "Foo([1])" })).GetProperty("valid").GetBoolean());
        Assert.False((await Send(client, "POST", "api/Exam/ValidarFormula", new { formula = "([1] + " })).GetProperty("valid").GetBoolean());
        // Variables are bound by name: Pow(3, 2) / 1.2 = 9 / 1.2 = 7.5.
        Assert.Equal(7.5m, (await Send(client, "POST", "api/Exam/TestearFormula", new { formula = "Pow([a], 2) / [b]", values = new { a = 3, b = 1.2 } })).GetProperty("result").GetDecimal());
        Assert.Equal("No value for [b]", (await Send(client, "POST", "api/Exam/TestearFormula", new { formula = "[a] + [b]", values = new { a = 3 } })).GetProperty("message").GetString());
        Assert.True((await Send(client, "GET", "api/Exam/GetFuncionesFormula")).TryGetProperty("Sqrt", out _));
        Assert.True((await Send(client, "POST", "api/Exam/ValidarFormulaComplex", new { id_exam = exam, id_analyte = ids[2], formula = $"[{ids[0]}] - [{ids[1]}]" })).GetProperty("valid").GetBoolean());
        // A formula that refers to its own analyte (ids[2]) is invalid.
        Assert.False((await Send(client, "POST", "api/Exam/ValidarFormulaComplex", new { id_exam = exam, id_analyte = ids[2], formula = $"[{ids[2]}] * 2" })).GetProperty("valid").GetBoolean());
    }

    [Fact]
    public async Task An_exam_is_priced_from_the_first_rate_of_the_sale_that_prices_it()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exam = await Exam(client, "BH");
        var culture = await Exam(client, "CULT", is_micro: true);
        using (var db = api.Context())
        {
            db.Branch.Add(new Branch { id_branch = 1, name = "centre", id_rate = 10 });
            db.Company.Add(new Company { id_company = 2, id_rate = 20 });
            db.Doctor.Add(new Doctor { id_doctor = 3, id_rate = 30 });
            // Rate 10 belongs to branch 1, rate 20 to company 2 and rate 30 to doctor 3; rate 30
            // has no price for the exam.
            db.Price.AddRange(new Price { id_rate = 10, id_exam = exam, price = 150, membership_price = 120 }, new Price { id_rate = 20, id_exam = exam, price = 99 },
                new Price { id_rate = 10, id_exam = culture, price = 300 });
            db.SaveChanges();
        }
        async Task<JsonElement> Price(string url) => await Send(client, "GET", "api/Exam/" + url);
        // With company 2 given, its rate 20 prices the exam at 99 ahead of the branch rate.
        Assert.Equal(99, (await Price($"GetPriceFromExam/{exam},1,0,0,2,3,true")).GetProperty("price").GetDecimal());
        // Without a company, doctor 3's rate has no price, so the branch rate 10 gives 150.
        Assert.Equal(150, (await Price($"GetPriceFromExam/{exam},1,0,0,0,3,true")).GetProperty("price").GetDecimal());
        // is_membership=true picks membership_price (120) from the branch rate.
        Assert.Equal(120, (await Price($"GetPriceFromExam/{exam},1,0,0,0,0,false?is_membership=true")).GetProperty("price").GetDecimal());
        // With no branch and no company, only rate 30 is left, and it has no price. With the last
        // flag false, the answer is has_price false; with it true (next line), it is 404.
        Assert.False((await Price($"GetPriceFromExam/{exam},0,0,0,0,3,false")).GetProperty("has_price").GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Exam/GetPriceFromExam/{exam},0,0,0,0,3,true"));
        // The micro exam gets 404 here even though rate 10 prices it; GetPriceFromExamMicro
        // returns its 300.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Exam/GetPriceFromExam/{culture},1,0,0,0,0,true"));
        Assert.Equal(300, (await Price($"GetPriceFromExamMicro/{culture},1,0,0,0,0,true")).GetProperty("price").GetDecimal());
    }

    [Fact]
    public async Task Results_are_captured_computed_validated_and_released()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exam = await Exam(client, "QS");
        var ids = await Analytes(client, exam);
        var other = await Exam(client, "BH");
        int[] woe;
        using (var db = api.Context())
        {
            // 40 years old with gender 1, so glucose's range (0–36500 days, any gender) applies.
            var patient = db.Patients.Add(new Patient { birthday = DateTime.Today.AddYears(-40), id_gender = 1 }).Entity;
            db.SaveChanges();
            var order = db.WorkOrder.Add(new WorkOrder { id_patient = patient.id_patient, nim = "N100" }).Entity;
            db.SaveChanges();
            var rows = new[] { exam, other }.Select(e => db.WorkOrderExam.Add(new WorkOrderExam { id_work_order = order.id_work_order, id_exam = e, id_estatus_exam = 1 }).Entity).ToArray();
            db.SaveChanges();
            woe = rows.Select(r => r.id_work_order_exam).ToArray();
        }
        // Only glucose and insulin are sent; ratio is computed from them: 25.0 / 10.0 = 2.5.
        var saved = await Send(client, "POST", "api/Exam/SaveCaptureResults", new { id_work_order_exam = woe[0], analytes = new[] { new { id_analyte = ids[0], number = 25.0 }, new { id_analyte = ids[1], number = 10.0 } } });
        Assert.Equal("25.0,10.0,2.5", Column(saved, "number"));
        // 25 is past glucose's alert limit 20 and its range 4–10, so both flags are set. Insulin
        // has no range, and the ratio has none either, so theirs stay false.
        Assert.Equal("True,False,False", Column(saved, "critical"));
        Assert.Equal("True,False,False", Column(saved, "out_of_range"));
        // An analyte that is not on the exam gives 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "POST", "api/Exam/SaveCaptureResults", new { id_work_order_exam = woe[0], analytes = new[] { new { id_analyte = 999, number = 1 } } }));

        var capture = await Send(client, "POST", "api/Exam/GetCaptureResults", new { nim = "N100" });
        // The captured exam is at status 3, while the untouched one is still at 1.
        Assert.Equal("3,1", Column(capture.GetProperty("exams"), "id_estatus_exam"));
        var glucose = capture.GetProperty("exams")[0].GetProperty("analytes")[0].GetProperty("id_work_order_exam_analyte").GetInt32();
        // The History endpoints take the id of the captured analyte row and return the range and
        // alert that applied to it.
        Assert.Equal("4 - 10", Column(await Send(client, "GET", $"api/Exam/GetAnalyteAgeGenderRangesFromAnalyteHistory/{glucose}"), "text"));
        Assert.Equal("hemolyzed", Column(await Send(client, "GET", $"api/Exam/GetAnalytesTextAlertsByAgeGenderHistory/{glucose}"), "text"));
        await Send(client, "POST", "api/Exam/SaveCommentByAnalyte", new { id_work_order_exam_analyte = glucose, comment = "fasting" });

        var release = new { id_work_order_exam = woe[0], id_work_order_exam_analyte = glucose };
        // Release fails until the exam is validated; validating the analyte alone is not enough.
        Assert.False((await Send(client, "POST", "api/Exam/ReleaseExam", release)).GetBoolean());
        await Send(client, "POST", "api/Exam/ValidateAnalyte", release);
        Assert.False((await Send(client, "POST", "api/Exam/ReleaseExam", release)).GetBoolean());
        await Send(client, "POST", "api/Exam/ValidateExam", release);
        // The second exam has no captured values and cannot be validated.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Exam/ValidateExam", new { id_work_order_exam = woe[1] }));
        // id_work_order 1 assumes the order was the first one created. The validated exam is
        // released and the other is reported pending.
        var all = await Send(client, "POST", "api/Exam/ReleaseAll", new { id_work_order = 1 });
        Assert.Equal($"{woe[0]}|{woe[1]}", $"{all.GetProperty("released")[0]}|{all.GetProperty("pending")[0]}");
        // Once released, an exam refuses further capture.
        Assert.Equal(HttpStatusCode.Conflict, await Status(client, "POST", "api/Exam/SaveCaptureResults", new { id_work_order_exam = woe[0], analytes = new[] { new { id_analyte = ids[0], number = 5 } } }));

        var chart = await Send(client, "GET", $"api/Exam/charthistoricAnalitValues/1/{ids[0]}");
        // The chart labels each value with the nim of its work order.
        Assert.Equal("N100:25.0", $"{chart.GetProperty("labels")[0]}:{chart.GetProperty("values")[0]}");
        using var db2 = api.Context();
        // The exam log records status 5 after release.
        Assert.Contains("\"id_estatus\":5", db2.WorkOrderExamLog.Single(l => l.id_work_order_exam == woe[0]).logs);
        Assert.Equal("fasting", db2.WorkOrderExamAnalyte.Find(glucose).comment);
    }

    [Fact]
    public async Task An_imaging_result_is_uploaded_and_downloaded_as_a_pdf()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        var exam = await Exam(client, "RX");
        int woe;
        using (var db = api.Context())
        {
            db.WorkOrder.Add(new WorkOrder { id_work_order = 1, id_patient = 1, nim = "N7" });
            // The chained assignment sets id_work_order_exam to 5 on the new entity and stores 5
            // in woe in one step.
            woe = db.WorkOrderExam.Add(new WorkOrderExam { id_work_order = 1, id_exam = exam }).Entity.id_work_order_exam = 5;
            db.SaveChanges();
        }
        var pdf = new MemoryStream();
        // A one-page PDF is built in memory so that the download can be checked by its page count.
        var document = new PdfDocument();
        document.AddPage();
        document.Save(pdf, false);
        var form = new MultipartFormDataContent { { new StringContent(woe.ToString()), "id_work_order_exam" }, { new ByteArrayContent(pdf.ToArray()), "file", "thorax.pdf" } };
        Assert.True((await client.PostAsync("api/Exam/SaveCaptureResultsImagenology", form)).IsSuccessStatusCode);
        // The download route needs both the exam and the work order exam; the wrong exam gives
        // 404.
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Exam/DownloadResultsImagenology/{exam + 1}/{woe}"));

        var file = await client.GetStreamAsync($"api/Exam/DownloadResultsImagenology/{exam}/{woe}");
        var copy = new MemoryStream();
        await file.CopyToAsync(copy);
        Assert.Equal(1, PdfReader.Open(copy, PdfDocumentOpenMode.ReadOnly).PageCount);
    }

    [Fact]
    public async Task Exams_and_their_indications_come_from_csv_and_are_linked()
    {
        using var api = new KernelApi();
        var client = await api.SignedIn(admin: true);
        // The indications column holds several indications separated by '|'. The three indications
        // are created in order, so fasting, morning and first urine get ids 1, 2 and 3.
        var csv = "code,name,abbreviation,id_section,indications\nBH,blood count,BH,,fasting|morning\nEGO,urinalysis,EGO,,first urine\n";
        var form = new MultipartFormDataContent { { new StringContent(csv), "file", "exams.csv" } };
        Assert.True((await client.PostAsync("api/Exam/UploadCsvExamIndications", form)).IsSuccessStatusCode);
        var bad = new MultipartFormDataContent { { new StringContent("code,name\n,nameless\n"), "file", "exams.csv" } };
        // A row with an empty code makes UploadCsv answer 409.
        Assert.Equal(HttpStatusCode.Conflict, (await client.PostAsync("api/Exam/UploadCsv", bad)).StatusCode);

        var exams = (await Send(client, "GET", "api/Exam/ListDetail")).EnumerateArray().Select(x => x.GetProperty("id_exam").GetInt32()).ToArray();
        Assert.Equal("fasting,morning", Column(await Send(client, "GET", $"api/Exam/ListIndicationsByExam/{exams[0]}")));
        // Links the second exam to indications 1 and 3 (fasting and first urine).
        await Send(client, "POST", "api/Exam/CreateOrUpdateExamIndications", new { id_exam = exams[1], ids_exam_indication = new[] { 1, 3 } });
        // Unlinks indication 2 (morning) from the first exam; a second attempt finds no link and
        // gives 404.
        await Send(client, "GET", $"api/Exam/DeleteExamIndication/{exams[0]},2");
        Assert.Equal(HttpStatusCode.NotFound, await Status(client, "GET", $"api/Exam/DeleteExamIndication/{exams[0]},2"));
        Assert.Equal("fasting", Column(await Send(client, "GET", $"api/Exam/ListIndicationsByExam/{exams[0]}")));
        Assert.Equal("fasting,first urine", Column(await Send(client, "GET", $"api/Exam/ListIndicationsByExam/{exams[1]}")));
    }
}
