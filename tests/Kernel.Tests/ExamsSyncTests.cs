/*
 * Each test builds a fixture in the constructor: redis-server with no persistence, the
 * MongoDB.StandIn program built from stubs/MongoDB, and settings that point at them. Each test
 * then seeds the SQL database, Mongo collection or cache, starts one program with Run and polls
 * with Until for its effect. Output from every started process goes into one buffer, which is
 * shown when a wait fails. Dispose kills all processes and deletes the temporary folder, database
 * file included.
 */
using System.Diagnostics;
using Process = System.Diagnostics.Process;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ExamsSync.Commons.DTO;
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using MongoDB.Driver;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StackExchange.Redis;

namespace Kernel.Tests;

/// <summary>
/// Runs the ExamsSync programs as processes, each from a copy of its build output with its own appsettings.json,
/// against a redis-server and the MongoDB stand-in started here on free ports, and a new database file.
/// </summary>
public class ExamsSyncTests : IDisposable
{
    /// <summary>
    /// Working folder for the servers, the program copies and kernel.db; Dispose deletes it.
    /// </summary>
    readonly string dir = Directory.CreateTempSubdirectory("examssync-").FullName;
    readonly List<Process> processes = [];
    readonly StringBuilder output = new();
    /// <summary>
    /// Serialized as appsettings.json into every program copy. TimeoutChecking and SleepTime are 1
    /// so the programs react within the polling windows used here.
    /// </summary>
    readonly object settings;
    readonly IDatabase cache;
    readonly IMongoCollection<ResultViewModel> results;

    public ExamsSyncTests()
    {
        // Two ports taken from ConsoleProgram.FreePort, so parallel runs do not clash.
        int redis = ConsoleProgram.FreePort(), mongo = ConsoleProgram.FreePort();
        Start(dir, "redis-server", "--port", $"{redis}", "--save", "", "--appendonly", "no");
        Start(dir, "dotnet", Path.Combine(Output("stubs/MongoDB", "MongoDB.StandIn"), "MongoDB.StandIn.dll"), $"{mongo}");
        // Waits until both ports accept a TCP connection. On timeout, the collected process output
        // becomes the failure message.
        Assert.True(Until(() => Listening(redis) && Listening(mongo)), $"{output}");
        settings = new
        {
            ConnectionStrings = new { RedisConnection = $"127.0.0.1:{redis}", MongoConnection = $"mongodb://127.0.0.1:{mongo}", SQLConnection = $"Data Source={dir}/kernel.db" },
            MongoDB = new { Database = "laboratory", Collection = "results" },
            Config = new { TimeoutChecking = 1, SleepTime = 1, ids_status_liberados = "4,5" }
        };
        // allowAdmin=true is needed for the CONFIG SET commands issued through cache.Execute.
        cache = ConnectionMultiplexer.Connect($"127.0.0.1:{redis},allowAdmin=true").GetDatabase();
        results = new MongoClient($"mongodb://127.0.0.1:{mongo}").GetDatabase("laboratory").GetCollection<ResultViewModel>("results");
    }

    [Fact]
    public void Listener_caches_an_inserted_result_with_a_numeric_nim()
    {
        Run("ExamsSync.Listener", "ExamsSync.Listener");
        var result = new ResultViewModel();
        // Results inserted before the program opens its change stream are not seen: insert until one is cached.
        Assert.True(Until(() => { results.InsertOne(result = new ResultViewModel { nim = "1001" }); return Until(() => cache.KeyExists(result.Id), 1); }), $"{output}");
        // The cache key is the result's Id, and the value is the result serialized as JSON.
        Assert.Equal("1001", JsonConvert.DeserializeObject<ResultViewModel>(cache.StringGet(result.Id)).nim);
    }

    [Fact]
    public void Listener_goes_on_caching_after_a_failed_cache_write()
    {
        Listener_caches_an_inserted_result_with_a_numeric_nim();
        // A maxmemory of 1 byte makes redis refuse the listener's next write with an OOM error.
        cache.Execute("CONFIG", "SET", "maxmemory", "1");
        results.InsertOne(new ResultViewModel { nim = "1002" });
        // The errorstats count shows the listener's write was refused.
        Assert.True(Until(() => cache.Execute("INFO", "errorstats").ToString().Contains("OOM")), $"{output}");
        // 0 lifts the limit again; the next result must then be cached within 10 seconds, which
        // shows the listener kept running.
        cache.Execute("CONFIG", "SET", "maxmemory", "0");
        var next = new ResultViewModel { nim = "1003" };
        results.InsertOne(next);
        Assert.True(Until(() => cache.KeyExists(next.Id), 10), $"{output}");
    }

    [Fact]
    public void Checker_caches_a_stale_result_and_flags_one_with_a_non_numeric_nim()
    {
        ResultViewModel good = new() { nim = "1001" }, bad = new() { nim = "A1001" };
        results.InsertMany([good, bad]);
        Run("ExamsSync.Checker", "ExamsSync.Checker");
        // The checker flags the result whose nim is not numeric and caches only the numeric one.
        Assert.True(Until(() => Flagged(bad)), $"{output}");
        Assert.True(cache.KeyExists(good.Id));
        Assert.False(cache.KeyExists(bad.Id));
        Assert.False(Flagged(good));
    }

    [Fact]
    public void Writer_saves_values_with_range_alerts_log_and_status_and_flags_the_results()
    {
        using (var c = Context())
        {
            c.AddRange(new Machine { MachineModel = new() { id_machine_model = 1, model = "XN-1000" }, Branch = new() },
                new Patient { id_patient = 1, birthday = DateTime.Now.AddYears(-40), id_gender = 2 },
                new WorkOrder { id_work_order = 1, id_patient = 1, nim = "1001" },
                new WorkOrderExam { id_work_order_exam = 1, id_work_order = 1, exam = new() { id_exam = 1, is_simple = true } },
                new WorkOrderExam { id_work_order_exam = 2, id_work_order = 1, id_exam_method = 5, exam = new() { id_exam = 2 } },
                new ExamMethod { id_exam_method = 5, id_exam = 2, id_method = 9, is_active = true },
                new AppCodeTextEquivalence { id_app_code = 3, text_from = "AMA", text_to = "AMARILLO" },
                // The first range stands when none fits the patient; the second fits her age and gender.
                new AnalyteAgeGenderRange { id_analyte_age_gender_range = 1, id_analyte = 1, id_app_code_method = 1, days_from = 0, days_to = 30, is_active = true },
                new AnalyteAgeGenderRange { id_analyte_age_gender_range = 2, id_analyte = 1, id_app_code_method = 1, days_from = 30, days_to = 36500, id_gender = 2, is_active = true },
                new AnalyteNumberAlert { id_analyte_number_alert = 4, id_analyte_age_gender_range = 2, is_active = true },
                new AnalyteTextAlert { id_analyte_text_alert = 6, id_analyte_age_gender_range = 2, is_active = true },
                new AnalyteTextAlert { id_analyte_text_alert = 7, id_analyte_age_gender_range = 2, is_active = true });
            // Analyte i reads app code codes[i - 1] and gets AppCodeMethod i. Analyte 1 belongs to
            // the simple exam 1, and analytes 2 and 3 to exam 2, where 3 is a text analyte.
            string[] codes = ["GLU", "UREA", "COLOR"];
            for (var i = 1; i <= 3; i++)
                c.AddRange(new Analyte { id_analyte = i, id_exam = i == 1 ? 1 : 2, id_info_analyte = i, id_type_analyte = i == 3 ? 6 : 1 },
                    new AppCode { id_app_code = i, id_machine_model = 1, id_info_analyte = i, code = codes[i - 1] },
                    new AppCodeMethod { id_app_code_method = i, id_app_code = i, id_method = 7, is_active = true });
            c.SaveChanges();
        }
        // The same values come twice (a result is cached again when it is flagged): the second time overwrites them.
        var sent = new[] { "1001", "1001", "999" }.Select(nim => new ResultViewModel { nim = nim, analyzer = "XN-1000", resultados = Items(("GLU", "5.5"), ("UREA", "30"), ("COLOR", "AMA")) }).ToList();
        results.InsertMany(sent);
        // Results are cached by Id as JSON, as the listener does, so the writer has something to
        // read.
        sent.ForEach(r => cache.StringSet(r.Id, JsonConvert.SerializeObject(r)));
        Run("ExamsSync.Writer", "ExamsSync.Writer");
        // The result with nim 999 matches no work order, yet it is flagged too.
        Assert.True(Until(() => sent.All(Flagged)), $"{output}");

        using var context = Context();
        var values = context.WorkOrderExamAnalyte.OrderBy(x => x.id_analyte).ToList();
        Assert.Equal([1, 2, 3], values.Select(x => x.id_analyte));
        // One result row per exam, although two results with the same nim were written.
        Assert.Equal([1, 2], context.WorkOrderExamResult.OrderBy(x => x.id_work_order_exam).Select(x => x.id_work_order_exam));
        var glu = values[0];
        // At age 40 and gender 2, range 2 fits. Its number alert 4 and text alerts 6 and 7 are
        // stored. The simple exam takes method 7 from AppCodeMethod 1, whose id is also stored.
        Assert.Equal(((float?)5.5f, 2, 4, "[6, 7]", 7, 1, true), (glu.number, glu.id_analyte_age_gender_range, glu.id_analyte_number_alert, glu.ids_analyte_text_alerts, glu.id_method, glu.id_app_code_or_method_exam, glu.is_interface));
        // AMA is turned into AMARILLO through app code 3's equivalence. The non-simple exam takes
        // method 9 from its ExamMethod 5.
        Assert.Equal(("AMARILLO", 9, 5), (values[2].text, values[2].id_method, values[2].id_app_code_or_method_exam));
        Assert.Equal([3, 3], context.WorkOrderExam.OrderBy(x => x.id_work_order_exam).Select(x => x.id_estatus_exam ?? 0));
        var logs = context.WorkOrderExamLog.OrderBy(x => x.id_work_order_exam).ToList().Select(x => JArray.Parse(x.logs).Select(l => $"{l["id_estatus"]}:{l["capture"]}"));
        // Each write appends one log entry per captured value of the exam, so the two writes give
        // two entries for exam 1 and four for exam 2.
        Assert.Equal([["3:5.5", "3:5.5"], ["3:30", "3:AMARILLO", "3:30", "3:AMARILLO"]], logs);
    }

    [Fact]
    public void Writer_saves_values_without_unit_or_method_ids_once_per_exam()
    {
        using (var c = Context())
        {
            c.AddRange(new Machine { MachineModel = new() { id_machine_model = 1, model = "XN-1000" }, Branch = new() },
                new Patient { id_patient = 1, birthday = DateTime.Now.AddYears(-40) }, new WorkOrder { id_work_order = 1, id_patient = 1, nim = "1001" },
                // A simple exam whose app code has no method, and a non-simple one whose exam method names none.
                new WorkOrderExam { id_work_order_exam = 1, id_work_order = 1, exam = new() { id_exam = 1, is_simple = true } },
                new WorkOrderExam { id_work_order_exam = 2, id_work_order = 1, exam = new() { id_exam = 2 } },
                new ExamMethod { id_exam_method = 5, id_exam = 2, is_active = true }, new AppCodeMethod { id_app_code_method = 2, id_app_code = 2, id_method = 7, is_active = true });
            for (var i = 1; i <= 2; i++)
                c.AddRange(new Analyte { id_analyte = i, id_exam = i, id_info_analyte = i, id_type_analyte = 1 }, new AppCode { id_app_code = i, id_machine_model = 1, id_info_analyte = i, code = i == 1 ? "GLU" : "UREA" });
            c.SaveChanges();
        }
        var sent = new[] { "1001", "1001" }.Select(nim => new ResultViewModel { nim = nim, analyzer = "XN-1000", resultados = Items(("GLU", "5.5"), ("UREA", "30")) }).ToList();
        // Only GLU is sent without a unit.
        sent.ForEach(r => r.resultados[0].unidad = null);
        results.InsertMany(sent);
        sent.ForEach(r => cache.StringSet(r.Id, JsonConvert.SerializeObject(r)));
        Run("ExamsSync.Writer", "ExamsSync.Writer");
        Assert.True(Until(() => sent.All(Flagged)), $"{output}");
        using var context = Context();
        Assert.Equal([1, 2], context.WorkOrderExamResult.OrderBy(x => x.id_work_order_exam).Select(x => x.id_work_order_exam));
        // GLU's app code has no AppCodeMethod, so its method is stored as 0. Exam 2's ExamMethod
        // names no method, so UREA takes 7 from its AppCodeMethod.
        Assert.Equal([(1, 0), (2, 7)], context.WorkOrderExamAnalyte.OrderBy(x => x.id_analyte).Select(x => new { x.id_analyte, x.id_method }).AsEnumerable().Select(x => (x.id_analyte, x.id_method)));
    }

    /// <summary>
    /// Builds analyzer items with an empty unit.
    /// </summary>
    static List<AnalyteViewModel> Items(params (string code, string value)[] items) => items.Select(x => new AnalyteViewModel { app_code = x.code, resultado = x.value, unidad = "" }).ToList();

    /// <summary>
    /// First throws if no result has that Id.
    /// </summary>
    bool Flagged(ResultViewModel r) => results.Find(x => x.Id == r.Id).First().flag;

    /// <summary>
    /// Opens a context on the same database file that the programs get as SQLConnection.
    /// </summary>
    DbContextKernel Context() => new((DbContextOptions<DbContextKernel>)new DbContextOptionsBuilder<DbContextKernel>().UseSqlServer($"Data Source={dir}/kernel.db").Options);

    /// <summary>The build output of a project: beside this one's (artifacts layout) or in its own folder's bin.</summary>
    static string Output(string folder, string name)
    {
        var own = new DirectoryInfo(AppContext.BaseDirectory);
        // For example, with the artifacts layout artifacts/bin/Kernel.Tests/debug, this gives
        // artifacts/bin/<name>/debug.
        var beside = Path.Combine(own.Parent.Parent.FullName, name, own.Name);
        // Otherwise it uses the project's own bin, reusing the configuration and framework folder
        // names of this test's output.
        return Directory.Exists(beside) ? beside : Path.Combine(ConsoleProgram.Root, folder, "bin", own.Parent.Name, own.Name);
    }

    void Run(string folder, string name)
    {
        var from = Output(folder, name);
        var to = Directory.CreateDirectory(Path.Combine(dir, name)).FullName;
        // Files are copied so that each copy can get its own appsettings.json. Folders are only
        // linked.
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from)) Directory.CreateSymbolicLink(Path.Combine(to, Path.GetFileName(d)), d);
        // Overwrites the appsettings.json that was copied from the build output.
        File.WriteAllText(Path.Combine(to, "appsettings.json"), JsonConvert.SerializeObject(settings));
        Start(to, "dotnet", name + ".dll");
    }

    void Start(string folder, string file, params string[] args)
    {
        var info = new ProcessStartInfo(file) { WorkingDirectory = folder, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) info.ArgumentList.Add(a);
        var p = Process.Start(info);
        // The events fire on other threads, so the shared buffer is locked.
        p.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        p.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        processes.Add(p);
    }

    static bool Listening(int port)
    {
        // A refused connection means nothing listens on the port yet.
        try { using var c = new TcpClient("127.0.0.1", port); return true; }
        catch (SocketException) { return false; }
    }

    static bool Until(Func<bool> done, int seconds = 60)
    {
        // Polls every 200 ms and returns true as soon as done holds. done is checked at least once
        // even when the time is already up.
        for (var end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(200))
            if (DateTime.Now > end) return false;
        return true;
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree. Waiting for the exit before the delete keeps
        // files from being held open.
        foreach (var p in processes) { p.Kill(true); p.WaitForExit(); }
        Directory.Delete(dir, true);
    }
}
