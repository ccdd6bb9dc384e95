/*
 * Drains analyzer results cached in Redis as JSON ResultViewModel records, writes their values
 * into the SQL Server work-order tables, then flags the source document in MongoDB. Each pass of
 * an endless loop scans the keys. For each key it reads and deletes the value, finds the machine
 * by analyzer model and the work order by NIM, and gathers the order's unreleased exams with the
 * analytes that have an app code for that machine model. Then, for every result item, it resolves
 * the method, finds or creates the exam-result and analyte rows, picks the age and gender range
 * and its alerts, and appends a status entry to the exam's JSON log. One EF Core context is shared
 * by all records and replaced about once a minute between scans, and get_age supplies the age in
 * days that the range selection compares.
 */
using System.Linq.Expressions;
using System.Net;
using ExamsSync.Commons.DTO;
using ExamsSync.Writer.Models;
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MongoDB.Driver;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace ExamsSync.Writer;

/// <summary>
/// Holds the polling loop in Main and two static helpers: get_age, which the range selection calls,
/// and a number formatter.
/// </summary>
class Program
{

    /// <summary>
    /// Builds every connection once, then loops forever with no exit condition. Only the work for a
    /// single key is inside a try block. A failure outside it, such as a Redis scan error or a
    /// failed context build, ends the program with that exception.
    /// </summary>
    public static void Main(string[] args)
    {

        #region Find Config App
        // The second argument is false, so appsettings.json must exist at startup. The values read
        // from it are the RedisConnection, MongoConnection and SQLConnection connection strings,
        // MongoDB:Database, MongoDB:Collection and Config:ids_status_liberados.
        var config = new ConfigurationBuilder()
        .AddJsonFile($"appsettings.json", false)
        .Build();
        #endregion

        #region Redis Config

        // The same multiplexer serves two purposes: GetServer lists the keys, and the IDatabase
        // from it reads and deletes each value.
        var RedisConn = ConnectionMultiplexer.Connect(
            ConfigurationOptions.Parse(config.GetConnectionString("RedisConnection")));
        // Every StringGet and KeyDelete in the loop goes through this database handle.
        IDatabase RedisDB = RedisConn.GetDatabase();

        // This endpoint is fixed at startup and reused by every scan. First throws if the
        // connection lists no endpoint, which stops the program before the loop begins.
        EndPoint endpoint = RedisConn.GetEndPoints().First();

        #endregion

        #region MongoDB Config

        // The client is used only to set the flag on processed documents, both when a result has
        // no work order and when a record finishes.
        var mongoClient = new MongoClient(config.GetConnectionString("MongoConnection"));
        // The read preference affects reads only. The UpdateOne calls made through this handle are
        // writes and still go to the primary.
        var mongoDB = mongoClient.GetDatabase(config["MongoDB:Database"]).WithReadPreference(ReadPreference.PrimaryPreferred);
        #endregion

        #region SQL Server Config
        // Stays empty when the setting is missing, so the filter in the exam loop then keeps every
        // exam.
        var status_liberados = new List<int>();

        // Convert.ToInt32 accepts spaces around a number, so a value such as "4, 5" gives [4, 5].
        // A trailing comma produces an empty entry, and that entry throws.
        if (!String.IsNullOrEmpty(config["Config:ids_status_liberados"]))
        {
            // Every comma-separated entry must be an integer, or Convert.ToInt32 throws at
            // startup. An empty or missing setting leaves the list empty, so no exam status is
            // treated as released.
            status_liberados = config["Config:ids_status_liberados"].Split(',').Select(x => Convert.ToInt32(x)).ToList();
        }
        #endregion

        #region ConfigurationDependencyInjection
        // Only the EF Core context is registered. Each BuildServiceProvider call creates a new
        // provider, so each call also hands out a new context instance.
        ServiceCollection services = new ServiceCollection();
        // The context is bound to SQL Server through the SQLConnection string, and every table
        // access in the loop goes through it.
        services.AddDbContext<DbContextKernel>(options => options.UseSqlServer(config.GetConnectionString("SQLConnection")));
        // One context instance is shared by every record processed until the next rebuild.
        var _context = services.BuildServiceProvider().GetService<DbContextKernel>();
        // Records when the current context was built, and the loop compares this value with the
        // clock before each scan.
        var tiempo_ciclo = DateTime.Now;
        #endregion

        // Each pass runs these steps in order: an optional context rebuild, one key scan, a sleep
        // only if no key was found, and then processing of every key found.
        while (true)
        {

            #region Regeneracion de Contextos
            // The context is rebuilt every minute so its change tracker and cached entities do not
            // keep growing. The previous context is not disposed here.
            if ((DateTime.Now - tiempo_ciclo).TotalMinutes >= 1)
            {
                // Entities loaded through the old context are not seen by the new one, and the
                // next lookups read fresh rows from the database.
                _context = services.BuildServiceProvider().GetService<DbContextKernel>();
                // The check runs only between scans. A large batch of keys can therefore keep one
                // context for well over a minute.
                tiempo_ciclo = DateTime.Now;
            }
            #endregion

            // This scans every key on the first endpoint only, 250 per page. Every key is expected
            // to hold a JSON ResultViewModel. A key whose value fails to deserialize throws, and
            // the catch skips it without deleting it.
            var llaves = RedisConn.GetServer(endpoint).Keys(pattern: "*", pageSize: 250).ToArray();

            // The loop sleeps only when the cache is empty; otherwise it goes straight into the
            // next scan.
            if (llaves.Length == 0)
                Thread.Sleep(10000);

            // Keys are handled one at a time in scan order. Each key is independent, so a failure
            // in one does not stop the others.
            foreach (var llave in llaves) // Obtenemos todas llaves del redis
            {
                // This collects the NIM and every app code seen, so the catch block can show how
                // far the record got before it failed.
                var analito_res_app_code = "";
                // The try covers the whole record. Any exception goes to the catch below, which
                // logs it and moves on to the next key.
                try
                {

                    #region obtenemos el result del redis
                    // The value is expected to be the JSON written for one ResultViewModel.
                    var jsonResult = RedisDB.StringGet(llave);
                    // A stored JSON value of null deserializes to null and is handled by the
                    // branch below.
                    var result = JsonConvert.DeserializeObject<ResultViewModel>(jsonResult);
                    // A null result is deleted so that later scans do not return it again.
                    if (result == null)
                    {
                        // The key is printed between dashes so that leading or trailing spaces in
                        // it can be seen.
                        Console.WriteLine("No Exite Key: -" + llave + "-");
                        RedisDB.KeyDelete(llave);
                        continue;
                    }

                    // The key is deleted before any database work. A later failure in this record
                    // is logged by the catch and is not retried from the cache.
                    RedisDB.KeyDelete(llave);
                    #endregion

                    // Starts the trace with the NIM. Each result item's app code is appended
                    // later, and the catch prints this trace.
                    analito_res_app_code = result.nim;

                    // The machine is chosen by model name alone. If several machines share a
                    // model, the first one returned is used.
                    var machine_instance =
                    _context.Machine
                    .Include(x => x.MachineModel)
                    .Include(x => x.Branch)
                     .Where(x => x.MachineModel.model == result.analyzer)
                     .FirstOrDefault();

                    // At this point the key is already deleted and the MongoDB flag stays unset.
                    // The record is therefore not processed in this or any later pass unless it is
                    // cached again.
                    if (machine_instance == null)
                    {
                        // The NIM is printed once by itself and then again together with the
                        // analyzer model that had no machine.
                        Console.WriteLine("NIM: -" + result.nim + "-");

                        // result.analyzer is the model name that was looked up.
                        Console.WriteLine("NIM: -" + result.nim + "- No Existe MAquina: " + result.analyzer);

                        continue;
                    }


                    //Encontramos el NIM a procesar
                    var work_order = _context.WorkOrder.Where(x => x.nim == result.nim).FirstOrDefault();

                    // The match is on NIM alone. The first order returned is used if several
                    // orders share a NIM.
                    if (work_order == null)
                    {
                        // The dashes around the NIM show whether stray spaces explain a failed
                        // match.
                        Console.WriteLine("No Existe NIM: -" + result.nim + "-");
                        // Logs the analyzer with the missing NIM, to help trace where the result
                        // came from.
                        Console.WriteLine("NIM: -" + result.nim + "- MAquina: " + result.analyzer);

                        #region 1 LO PRIMERO QUE HACEMOS ES ACTUALIZAR MONGODB COMO TERMINADO Y SALIMOS DEL CICLO Y PASAMOS AL SIGUIENTE
                        // A result with no matching work order is still flagged as done in
                        // MongoDB, so it is not sent again. A missing machine, by contrast, skips
                        // the record without flagging it.
                        mongoDB.GetCollection<ResultViewModel>(config["MongoDB:Collection"]).UpdateOne(
                            x => x.Id == result.Id,
                            Builders<ResultViewModel>.Update.Set(x => x.flag, true)
                        );
                        #endregion

                        // This separator ends the log block for the skipped record.
                        Console.WriteLine("--------------------------------");
                        // The key is already deleted, so once flagged the record is finished.
                        continue;
                    }

                    // These two lines mark the start of the log for a record that has both a
                    // machine and a work order.
                    Console.WriteLine("----+++++++++++++++---------");
                    // Printed before any exam is read, so a failure later in the record follows
                    // this line in the log.
                    Console.WriteLine("PROCESANDO: -" + result.nim + "-");


                    // Include loads each exam with its work-order exam. Later code reads
                    // prueba.workOrderExam.exam.is_simple, and without the include that navigation
                    // would not be loaded.
                    var examenes = _context.WorkOrderExam
                        .Include(x => x.exam)
                        .Where(x => x.id_work_order == work_order.id_work_order).ToList();


                    // Holds one PruebaModel for each unreleased exam of the order, together with
                    // the analytes that have an app code for this machine model. It is rebuilt for
                    // every record.
                    var pruebasPorProcesar = new List<PruebaModel>();



                    // Exams are visited in the order the query returns them, and that order also
                    // sets the order in which result items are matched against exams.
                    foreach (var work_order_exam in examenes)
                    {
                        #region DESCARTAR PRUEBAS PROCESADAS,CANCELADAS Y RECHAZADAS
                        // Loaded only to check that the exam row exists before its analytes are
                        // queried.
                        var exam = _context.Exams.Where(x => x.id_exam == work_order_exam.id_exam).FirstOrDefault();
                        // Finds an entry already added for this work-order exam, so the same row
                        // is never added twice.
                        var prueba = pruebasPorProcesar.Where(x => x.workOrderExam.id_work_order_exam == work_order_exam.id_work_order_exam).FirstOrDefault();
                        // Exams whose status is in the released list are skipped. A null status
                        // counts as 0.
                        if (!status_liberados.Contains(work_order_exam.id_estatus_exam ?? 0))
                        {
                            // Each work-order exam is added once, keyed by id_work_order_exam.
                            if (prueba == null)
                            {
                                // An exam with no matching analytes still gets an entry with an
                                // empty list, so no result item can match it.
                                var prueba_nueva = new PruebaModel
                                {
                                    workOrderExam = work_order_exam,
                                    appCodeAnalitos = new List<AppCodeAnalito>()
                                };

                                // The entry is added before its analytes are collected. The list
                                // below is filled through the prueba reference.
                                pruebasPorProcesar.Add(prueba_nueva);
                                // prueba now refers to the new entry, so the analytes below go
                                // into its list.
                                prueba = prueba_nueva;
                            }
                            // If the exam row is missing, the entry stays with an empty analyte
                            // list.
                            if (exam != null)
                            {
                                // All analytes of the exam are loaded, whether or not the analyzer
                                // reports them.
                                var analitos = _context.Analytes.Where(x => x.id_exam == work_order_exam.id_exam).ToList();
                                foreach (var analito in analitos)
                                {
                                    // Only analytes with an app code for this analyzer's machine
                                    // model can receive a result. The others are silently left out
                                    // of appCodeAnalitos.
                                    var app_code = _context.AppCodes.Where(x => x.id_machine_model == machine_instance.id_machine_model)
                                                .Where(x => x.id_info_analyte == analito.id_info_analyte)
                                                .FirstOrDefault();

                                    // The first app code found is used. A second app code for the
                                    // same model and analyte is never seen.
                                    if (app_code != null)
                                    {
                                        // Pairs the app code with its analyte, so a result item's
                                        // code leads straight to the analyte that receives the
                                        // value.
                                        var app_code_analito = new AppCodeAnalito
                                        {
                                            appCode = app_code,
                                            analyte = analito
                                        };

                                        // The app code and analyte are added to this exam's list
                                        // of matchable pairs.
                                        prueba.appCodeAnalitos.Add(app_code_analito);
                                    }
                                }

                            }
                        }
                        #endregion

                    }


                    #region recorremos los resultados para guardar
                    // Items with an empty app code are skipped. A null app code is not filtered
                    // out here.
                    foreach (var item in result.resultados.Where(x => x.app_code != ""))
                    {

                        // The trace grows by one code per item. For NIM 123 with items GLU and
                        // UREA it becomes "123--GLU--UREA". The code is added before any specimen
                        // rewrite.
                        analito_res_app_code = analito_res_app_code + "--" + item.app_code?.ToString();



                        // A unit shaped like ESPECIMEN-X changes the app code to appcode-X before
                        // matching. This lets one analyzer code map to a separate app code for
                        // each specimen type.
                        if (item.unidad?.ToString().Length > 0 && item.unidad.ToString() != null)
                        {
                            // Only the first two parts are used. For example, "ESPECIMEN-ORINA-2"
                            // with app code GLU becomes GLU-ORINA, and the "2" is ignored.
                            var unidad = Convert.ToString(item.unidad).Split("-");
                            // The comparison is case-sensitive. A unit such as "especimen-ORINA"
                            // leaves the app code unchanged.
                            if (unidad.Length > 1 && unidad[0] == "ESPECIMEN")
                            {
                                // The item itself is changed, so later "NO procesado" messages
                                // show the rewritten code.
                                item.app_code = item.app_code?.ToString() + "-" + unidad[1];
                            }

                        }

                        // existe becomes true only when a value is actually saved for this item.
                        // Otherwise the item is logged as not processed after every exam has been
                        // tried.
                        var existe = false;
                        // Every exam is tried, even after a value was saved in an earlier one.
                        foreach (var prueba in pruebasPorProcesar)
                        {

                            // One result item may match analytes in several exams of the same
                            // order. A value is then saved for each match.
                            var analito_procesar = prueba.appCodeAnalitos.Where(x => x.appCode.code == Convert.ToString(item.app_code)).FirstOrDefault();

                            // Stays 0 when the app code has no active app code method. The value
                            // is then saved with method 0.
                            var id_metodo = 0;
                            // The value ends up on the analyte row and also selects which range
                            // column is compared in the range query below.
                            int app_code_or_method_exam = 0;

                            // Exams whose app-code list has no entry for this item's code are
                            // passed over.
                            if (analito_procesar != null)
                            {

                                // The first active method found for this app code is used, and
                                // with none active both method branches below are skipped.
                                var app_code_method = _context.AppCodeMethods.Where(x => x.id_app_code == analito_procesar.appCode.id_app_code && x.is_active == true).FirstOrDefault();

                                // Starts as the work-order exam's own method, which may be null.
                                // Only the simple-exam branch replaces it. The result lookup, the
                                // new result row and the log entries all read it.
                                var id_exam_method = prueba.workOrderExam.id_exam_method;

                                // For a simple exam, the method comes from an active exam method
                                // tied to this app code method. When none exists, it comes from
                                // the app code method itself. id_metodo falls back to the raw id
                                // when the Methods row is not found. Without an active app code
                                // method the value is saved with no method.
                                if (prueba.workOrderExam.exam.is_simple && app_code_method != null)
                                {
                                    // Searches for an active exam method that points at this app
                                    // code method.
                                    var exam_method = _context.ExamMethods.Where(x => x.id_app_code_method == app_code_method.id_app_code_method && x.is_active == true).FirstOrDefault();

                                    if (exam_method == null)
                                    {
                                        // Both branches of this if give the same id, because
                                        // exam_method is selected by this app code method's id.
                                        id_exam_method = app_code_method.id_app_code_method;

                                        // The filter matches on app_code_method.id_method, so
                                        // id_metodo ends up equal to that value whether or not the
                                        // row is found.
                                        var metodo = _context.Methods.Where(x => x.id_method == app_code_method.id_method).FirstOrDefault();
                                        if (metodo != null)
                                        {
                                            // metodo.id_method equals app_code_method.id_method
                                            // because of the filter.
                                            id_metodo = metodo.id_method;
                                        }
                                        else
                                        {
                                            // Keeps the method id even when no Methods row exists
                                            // for it.
                                            id_metodo = app_code_method.id_method;
                                        }
                                    }
                                    else
                                    {
                                        // This is the app code method id, the same as
                                        // app_code_method.id_app_code_method.
                                        id_exam_method = exam_method.id_app_code_method;

                                        // Fills the method id only when the exam method has none.
                                        if (!exam_method.id_method.HasValue)
                                        {
                                            // This fills the method id from the active app code
                                            // method when the exam method has none. It changes the
                                            // tracked entity, so a later SaveChanges writes it
                                            // back.
                                            var app_code_method_exam = _context.AppCodeMethods.Where(x => x.id_app_code_method == exam_method.id_app_code_method && x.is_active == true).FirstOrDefault();
                                            // The row found is the app code method selected above,
                                            // because it is queried by that same id and both
                                            // queries require is_active.
                                            exam_method.id_method = app_code_method_exam.id_method;
                                        }

                                        // This looks up the method now recorded on the exam
                                        // method, which may have been filled in just above.
                                        var metodo = _context.Methods.Where(x => x.id_method == exam_method.id_method).FirstOrDefault();
                                        if (metodo != null)
                                        {
                                            id_metodo = metodo.id_method;
                                        }
                                        else
                                        {
                                            // Reached when no Methods row exists. The id is used
                                            // as stored.
                                            id_metodo = exam_method.id_method.Value;
                                        }
                                    }

                                    // In this branch the id stored on the analyte row is an
                                    // app-code-method id.
                                    app_code_or_method_exam = id_exam_method.Value;
                                }
                                else if (app_code_method != null)
                                {
                                    // For a non-simple exam, the first active method of the exam
                                    // is preferred, its method id falling back to the app code's.
                                    // Otherwise the exam's own method on the work order and the
                                    // app code's method are used.
                                    var exam_method = _context.ExamMethods.Where(x => x.id_exam == prueba.workOrderExam.id_exam && x.is_active == true).FirstOrDefault();

                                    // In the non-simple branch, id_exam_method keeps the
                                    // work-order exam's own value even when an exam method is
                                    // found here.
                                    if (exam_method != null)
                                    {
                                        // The id stored on the analyte row here is an exam-method
                                        // id, which is the column the non-simple range query
                                        // compares.
                                        app_code_or_method_exam = exam_method.id_exam_method;
                                        // For example, an exam method with a null method and an
                                        // app code method with method 7 gives id_metodo 7.
                                        id_metodo = exam_method.id_method ?? app_code_method.id_method;
                                    }
                                    else
                                    {
                                        // A work-order exam without a method gives 0, and then no
                                        // range can match unless one is stored with exam method 0.
                                        app_code_or_method_exam = id_exam_method ?? 0;
                                        // Here the method comes from the app code method, because
                                        // the exam has no active method of its own.
                                        id_metodo = app_code_method.id_method;
                                    }
                                }

                                #region GUARDO EXAMENES Y ANALITOS POR NIM
                                #region WorkOrderExamResult

                                // The newest result row for this exam, method and work-order exam
                                // is reused, so repeated analyzer results attach to the same row.
                                WorkOrderExamResult work_order_exam_result =
                                _context.WorkOrderExamResult.Where(x => x.id_exam == prueba.workOrderExam.id_exam)
                               .Where(x => x.id_app_code_method == (id_exam_method ?? 0))
                               .Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                               .OrderByDescending(x => x.id_work_order_exam_result).FirstOrDefault();


                                // Created only when no result row exists yet for this exam, method
                                // and work-order exam.
                                if (work_order_exam_result == null)
                                {
                                    // The new row takes its id_exam_method from the work-order exam
                                    // and stores the chosen method in id_app_code_method, which the
                                    // lookup above reads.
                                    _context.WorkOrderExamResult.Add(
                                         work_order_exam_result = new WorkOrderExamResult()
                                         {
                                             id_exam = prueba.workOrderExam.id_exam,
                                             id_exam_method = prueba.workOrderExam.id_exam_method ?? 0,
                                             id_app_code_method = id_exam_method ?? 0,
                                             id_work_order_exam = prueba.workOrderExam.id_work_order_exam
                                         }
                                     );
                                    // The save is needed here so the generated
                                    // id_work_order_exam_result exists before the analyte lookup
                                    // and insert below.
                                    _context.SaveChanges();
                                }

                                #endregion

                                // Assigned below either from the lookup or, on insert, from the
                                // new row.
                                WorkOrderExamAnalyte work_order_exam_analyte;

                                // The newest analyte row for this result row and analyte is the
                                // one that gets overwritten, if any exists.
                                work_order_exam_analyte = _context.WorkOrderExamAnalyte
                                .Where(x => x.id_work_order_exam_result == work_order_exam_result.id_work_order_exam_result)
                                .Where(x => x.id_analyte == analito_procesar.analyte.id_analyte)
                                .OrderByDescending(x => x.id_work_order_exam_analyte).FirstOrDefault();

                                // No value exists yet for this analyte, so a new row is inserted.
                                // The else branch below overwrites an existing row in place.
                                if (work_order_exam_analyte == null)
                                {


                                    // Stays 0 for text analytes, and the stored row then has a
                                    // null number.
                                    float valor_float = 0;
                                    // Stays empty for numeric analytes, and the stored row then
                                    // has a null text.
                                    string resultado_string = "";
                                    // Only a failed numeric parse sets this to false, so text
                                    // analytes are always saved.
                                    var numero_valido = true;

                                    // First throws if the exam row has been removed. The outer
                                    // catch then logs the error, and the MongoDB flag is not set.
                                    var exam = _context.Exams.Where(x => x.id_exam == work_order_exam_result.id_exam).First();
                                    var is_simple = exam.is_simple;
                                    // The value 0 means that no range was chosen.
                                    var id_analyte_age_gender = 0;
                                    // Stays 0 when there is no active number alert for the chosen
                                    // range.
                                    var id_analyte_number_alert = 0;
                                    // Stays empty unless the chosen range has at least one active
                                    // text alert, and an empty value is stored as null.
                                    var id_analyte_text_alert = "";

                                    // For a simple exam, app_code_or_method_exam holds an
                                    // app-code-method id; otherwise it holds an exam-method id.
                                    // The filter reads the matching column, so these two must stay
                                    // in step with how that value was set above.
                                    var rango_equivalente = _context.AnalyteAgeGenderRanges
                                    .Where(x => is_simple ? x.id_app_code_method == app_code_or_method_exam : x.id_exam_method == app_code_or_method_exam)
                                    .Where(x => x.id_analyte == analito_procesar.analyte.id_analyte)
                                    .Where(x => x.is_active == true)
                                    .ToList();

                                    // Holds the range whose id and alerts are written on the
                                    // analyte row.
                                    AnalyteAgeGenderRange range_selected = new AnalyteAgeGenderRange();
                                    // This is the default when no range matches the patient's age
                                    // and gender. It is null only when no active range exists for
                                    // this analyte and method.
                                    range_selected = rango_equivalente.Count > 0 ? rango_equivalente.FirstOrDefault() : null;



                                    // First throws if the patient row is missing. The record then
                                    // stops and its MongoDB flag stays unset.
                                    var paciente = _context.Patients.Where(x => x.id_patient == work_order.id_patient).First();
                                    // The age is in days, as get_age computes it. For example, a
                                    // patient born 400 days ago counts as 365 days.
                                    int age = get_age(paciente.birthday);
                                    // This is compared with each range's id_gender, and a null
                                    // id_gender on the range accepts any gender.
                                    var gender = paciente.id_gender;

                                    foreach (var range_equival in rango_equivalente)
                                    {
                                        // Both boundary variants are tried. An age equal to
                                        // days_from matches the first test, and an age equal to
                                        // days_to matches the second. A range with id_gender null
                                        // applies to any gender. Every matching range overwrites
                                        // the previous pick, so the last match in list order wins.
                                        // If nothing matches, the first active range fetched stays
                                        // selected.
                                        if (age >= range_equival.days_from && age < range_equival.days_to)
                                        {
                                            if (range_equival.id_gender == null)
                                                range_selected = range_equival;
                                            else if (range_equival.id_gender == gender)
                                                range_selected = range_equival;
                                        }
                                        else if (age > range_equival.days_from && age <= range_equival.days_to)
                                        {

                                            // Example with age 365 and ranges [0,365] and
                                            // [365,730]. The first range fails the first test
                                            // because 365 < 365 is false, but it passes the second
                                            // test. The second range passes the first test. Both
                                            // match, and the later one in the list is kept.
                                            if (range_equival.id_gender == null)
                                                range_selected = range_equival;
                                            else if (range_equival.id_gender == gender)
                                                range_selected = range_equival;
                                        }
                                    }

                                    // With no range selected, the row keeps range 0, number alert
                                    // 0 and null text alerts.
                                    if (range_selected != null)
                                    {
                                        // The id of the chosen range is stored on the analyte row.
                                        id_analyte_age_gender = range_selected.id_analyte_age_gender_range;

                                        // Only the first active number alert of the chosen range
                                        // is recorded.
                                        var analyteNumberAlertInstance = _context.AnalyteNumberAlerts.Where(x => x.id_analyte_age_gender_range == range_selected.id_analyte_age_gender_range)
                                        .Where(x => x.is_active == true)
                                        .FirstOrDefault();

                                        // Every active text alert of the chosen range is
                                        // collected, not only the first.
                                        var analyteTextAlertIds = _context.AnalyteTextAlerts.Where(x => x.id_analyte_age_gender_range == range_selected.id_analyte_age_gender_range)
                                            .Where(x => x.is_active == true).Select(a => a.id_analyte_text_alert).ToList();

                                        // A range without an active number alert leaves the value
                                        // at 0.
                                        if (analyteNumberAlertInstance != null)
                                        {
                                            // Stores the single number alert found for the range.
                                            id_analyte_number_alert = analyteNumberAlertInstance.id_analyte_number_alert;
                                        }

                                        if (analyteTextAlertIds.Count > 0)
                                        {
                                            // The text-alert ids are stored as a bracketed list,
                                            // for example "[4, 9]". A null is stored when there
                                            // are none.
                                            string idsString = string.Join(", ", analyteTextAlertIds);
                                            // The list is written as text inside brackets instead
                                            // of as separate rows.
                                            id_analyte_text_alert = "[" + idsString + "]";

                                        }
                                    }

                                    // Analyte type 6 is stored as text, and all other types are
                                    // stored as numbers. The stored text is replaced by text_to
                                    // when this app code defines an equivalence for the raw value.
                                    if (analito_procesar.analyte.id_type_analyte == 6)
                                    {
                                        // This is the raw analyzer text before any equivalence is
                                        // applied.
                                        resultado_string = Convert.ToString(item.resultado);

                                        // The whole raw text must equal text_from, and only the
                                        // first equivalence found is applied.
                                        var analyteTextEquivalenceInstance = _context.AppCodeTextEquivalences
                                         .Where(x => x.id_app_code == analito_procesar.appCode.id_app_code && x.text_from == resultado_string).FirstOrDefault();

                                        // Text with no equivalence is stored as received.
                                        if (analyteTextEquivalenceInstance != null)
                                        {
                                            // The mapped text replaces the raw value, so both the
                                            // stored row and the log entry show text_to.
                                            resultado_string = analyteTextEquivalenceInstance.text_to;
                                        }
                                    }
                                    else
                                    {
                                        // The first attempt parses the raw value exactly as
                                        // received.
                                        try
                                        {
                                            // float.Parse uses the current culture. The decimal
                                            // separator accepted therefore depends on the host's
                                            // locale settings.
                                            valor_float = float.Parse(Convert.ToString(item.resultado));
                                            // Values too large for a float parse as infinity and
                                            // are rejected, so they are never stored.
                                            if (float.IsInfinity(valor_float))
                                            {
                                                // The row is not inserted, and the item is logged as
                                                // not processed.
                                                numero_valido = false;
                                            }
                                        }
                                        catch (Exception e1)
                                        {
                                            // This is a second parse attempt after the plain parse
                                            // fails. It strips single quotes and every lowercase
                                            // 'b', so an input like b'12.5' parses as 12.5. It
                                            // also removes a 'b' anywhere else in the text.
                                            var resultado_string_interface = Convert.ToString(item.resultado).Replace("'", "").Replace("b", "");
                                            // The second attempt parses the value after the quotes
                                            // and the letter b have been removed.
                                            try
                                            {
                                                // For example, "b'7,5'" becomes "7,5", which parses
                                                // or fails depending on the host culture's decimal
                                                // separator.
                                                valor_float = float.Parse(resultado_string_interface);
                                                if (float.IsInfinity(valor_float))
                                                {
                                                    // The rule is the same as for the first attempt: an
                                                    // infinite value is never stored.
                                                    numero_valido = false;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                // Both attempts failed. The item is logged as not
                                                // processed, and the cache key is already gone.
                                                numero_valido = false;
                                            }
                                        }
                                    }

                                    // A false value here skips both the insert and the log entry
                                    // for this item.
                                    if (numero_valido)
                                    {
                                        // The row is marked as coming from the interface, with no
                                        // capturing or validating user.
                                        _context.WorkOrderExamAnalyte.Add(
                                              work_order_exam_analyte = new WorkOrderExamAnalyte()
                                              {
                                                  id_work_order_exam_result = work_order_exam_result.id_work_order_exam_result,
                                                  id_analyte = analito_procesar.analyte.id_analyte,
                                                  id_method = id_metodo,
                                                  id_app_code_or_method_exam = app_code_or_method_exam,
                                                  id_user = null,
                                                  id_precoded_text = null,
                                                  is_curve = false,
                                                  number = analito_procesar.analyte.id_type_analyte == 6 ? null : valor_float,
                                                  text = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : null,
                                                  date_validation = null,
                                                  id_user_validation = null,
                                                  is_interface = true,
                                                  id_analyte_age_gender_range = id_analyte_age_gender,
                                                  id_analyte_number_alert = id_analyte_number_alert,
                                                  ids_analyte_text_alerts = id_analyte_text_alert.Length > 0 ? id_analyte_text_alert : null
                                              }


                                          );
                                        // Each save here commits on its own. A failure part way
                                        // through leaves earlier rows stored while the MongoDB
                                        // flag stays unset.
                                        _context.SaveChanges();
                                        // Set only after the row is saved, so the item counts as
                                        // handled.
                                        existe = true;

                                        #region GUARDAD LOGS


                                        #region  2 GUARDAR LOGS
                                        // Assigned only when a new log row is created, and left
                                        // null when an existing row is updated.
                                        WorkOrderExamLogs work_order_exam_logs = null;

                                        // id_estatus_aux is set to 3 here and not changed before
                                        // the chain below, so only the branch for 3 runs. A last
                                        // logged status of 1, 2, 3, 14, 17 or 11 moves the exam to
                                        // 3. Any other last status is carried forward unchanged.
                                        int id_estatus = 3;
                                        // Holds the target status that the chain below compares
                                        // against the last logged status.
                                        int id_estatus_aux = 3;
                                        // Stays empty when no log row exists, so the first entry
                                        // starts a new array.
                                        var logs = new List<ExamLog>();

                                        // There is one log row per work-order exam, and it holds
                                        // the whole status history as a JSON array of ExamLog.
                                        var workOrderLogs = _context.WorkOrderExamLog.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam).FirstOrDefault();

                                        // An existing row is either empty or already holds a
                                        // history.
                                        if (workOrderLogs != null)
                                        {
                                            // A row with a null log saves a new log row holding a
                                            // one-entry array.
                                            if (workOrderLogs.logs == null)
                                            {
                                                // created_at is written with a 12-hour clock and an
                                                // AM/PM designator in the host culture's format.
                                                var log = new ExamLog()
                                                {
                                                    created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                    id_user = null,
                                                    id_estatus = id_estatus,
                                                    id_exam = prueba.workOrderExam.id_exam,
                                                    capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : valor_float.ToString(),
                                                    id_exam_method = id_exam_method,
                                                    id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                    id_analyte = analito_procesar.analyte.id_analyte
                                                };
                                                // This first entry records status 3 and the captured
                                                // value.
                                                logs.Add(log);

                                                // The whole list is stored as one JSON string in the
                                                // logs column.
                                                var logs_serialize = JsonConvert.SerializeObject(logs);

                                                work_order_exam_logs = new WorkOrderExamLogs()
                                                {
                                                    id_work_order = prueba.workOrderExam.id_work_order,
                                                    id_work_order_exam = prueba.workOrderExam.id_work_order_exam,
                                                    logs = logs_serialize
                                                };

                                                // Added as a new tracked row, so the next
                                                // SaveChanges inserts it.
                                                _context.WorkOrderExamLog.Add(work_order_exam_logs);
                                                // The log row is saved on its own before the exam
                                                // status is changed.
                                                _context.SaveChanges();

                                                // Every saved value also rewrites the exam status,
                                                // so it tracks the status of the latest log entry.
                                                _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                                .FirstOrDefault().id_estatus_exam = id_estatus;
                                                // This saves the new exam status. If it fails, the
                                                // log row above is already stored.
                                                _context.SaveChanges();
                                            }
                                            else
                                            {
                                                // The stored history is read back in full, so the
                                                // new entry can be appended to it.
                                                logs = JsonConvert.DeserializeObject<List<ExamLog>>(workOrderLogs.logs);

                                                // Last() throws if the stored JSON is an empty
                                                // array. The outer catch then logs the error and
                                                // skips the rest of this record, including the
                                                // MongoDB flag.
                                                var last_log = logs.Last();

                                                // The default is the target status, and the chain
                                                // below may keep the last status instead.
                                                id_estatus = id_estatus_aux;

                                                if (id_estatus_aux == 3)
                                                {
                                                    // For example, a last status of 2 becomes 3, while a
                                                    // last status of 5 stays 5.
                                                    if (last_log.id_estatus == 1 || last_log.id_estatus == 2 || last_log.id_estatus == 3 || last_log.id_estatus == 14 || last_log.id_estatus == 17 || last_log.id_estatus == 11)
                                                    {
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        // Statuses outside the listed set are kept, so this
                                                        // write does not move the exam off them.
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 4)
                                                {
                                                    if (last_log.id_estatus == 3)
                                                    {
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 5)
                                                {
                                                    if (last_log.id_estatus == 4)
                                                    {
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 6)
                                                {
                                                    if (last_log.id_estatus == 4)
                                                    {
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 13)
                                                {
                                                    id_estatus = 15;
                                                }
                                                else if (id_estatus_aux == 7)
                                                {
                                                    id_estatus = 9;
                                                }
                                                else if (id_estatus_aux == 8)
                                                {
                                                    id_estatus = 9;
                                                }

                                                // The new entry records the status that was decided
                                                // above.
                                                var log = new ExamLog()
                                                {
                                                    created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                    id_user = null,
                                                    id_estatus = id_estatus,
                                                    id_exam = prueba.workOrderExam.id_exam,
                                                    capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : valor_float.ToString(),
                                                    id_exam_method = id_exam_method,
                                                    id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                    id_analyte = analito_procesar.analyte.id_analyte
                                                };
                                                // This entry goes after every earlier one, so the
                                                // array stays in time order.
                                                logs.Add(log);

                                                // The array is serialized again in full, together
                                                // with the earlier entries.
                                                var logs_serialize = JsonConvert.SerializeObject(logs);

                                                // Changes the tracked row in place, so the next
                                                // SaveChanges updates it instead of inserting a new
                                                // one.
                                                workOrderLogs.id_work_order = prueba.workOrderExam.id_work_order;
                                                workOrderLogs.id_work_order_exam = prueba.workOrderExam.id_work_order_exam;
                                                // The whole previous JSON is replaced by the
                                                // extended array.
                                                workOrderLogs.logs = logs_serialize;
                                                // This saves the updated history before the exam
                                                // status changes.
                                                _context.SaveChanges();

                                                // In the same context this query returns the tracked
                                                // instance that prueba.workOrderExam already holds,
                                                // so the new status shows on it too.
                                                _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                                .FirstOrDefault().id_estatus_exam = id_estatus;
                                                // This saves the status that was decided from the
                                                // last log entry.
                                                _context.SaveChanges();


                                            }
                                        }
                                        else
                                        {
                                            // No log row exists for this work-order exam yet, so
                                            // the first entry uses status 3.
                                            var log = new ExamLog()
                                            {
                                                created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                id_user = null,
                                                id_estatus = id_estatus,
                                                id_exam = prueba.workOrderExam.id_exam,
                                                capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : valor_float.ToString(),
                                                id_exam_method = id_exam_method,
                                                id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                id_analyte = analito_procesar.analyte.id_analyte
                                            };
                                            // The new history array starts with this one entry.
                                            logs.Add(log);

                                            // The array holds one entry here.
                                            var logs_serialize = JsonConvert.SerializeObject(logs);

                                            // The new row ties the history to both the work order
                                            // and the work-order exam.
                                            work_order_exam_logs = new WorkOrderExamLogs()
                                            {
                                                id_work_order = prueba.workOrderExam.id_work_order,
                                                id_work_order_exam = prueba.workOrderExam.id_work_order_exam,
                                                logs = logs_serialize
                                            };

                                            // This creates the single log row for this work-order
                                            // exam.
                                            _context.WorkOrderExamLog.Add(work_order_exam_logs);
                                            // This inserts the row, so the next record finds it
                                            // and appends to it.
                                            _context.SaveChanges();

                                            // The exam status is set to 3 to match the first
                                            // entry.
                                            _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                            .FirstOrDefault().id_estatus_exam = id_estatus;
                                            // Saved on its own, after the log row.
                                            _context.SaveChanges();

                                        }

                                        #endregion



                                        #endregion

                                    }else{
                                        // Reached when the numeric value could not be parsed.
                                        // Nothing is inserted for this exam, and the result row
                                        // created above stays in place.
                                        Console.WriteLine("NIM: -" + result.nim + "- Analito NO procesado: " + item.app_code?.ToString());
                                    }
                                }
                                else
                                {
                                    // This repeats the range, alert and parse steps of the insert
                                    // branch, but overwrites the existing row. Any change to one
                                    // branch needs the same change in the other.
                                    var exam = _context.Exams.Where(x => x.id_exam == work_order_exam_result.id_exam).First();
                                    // Decides which range column the query below compares, the
                                    // same way as in the insert branch.
                                    var is_simple = exam.is_simple;
                                    // The value 0 means that no range was chosen, and it
                                    // overwrites any range stored earlier on the row.
                                    var id_analyte_age_gender = 0;
                                    // The value 0 means no number alert and replaces any earlier
                                    // value.
                                    var id_analyte_number_alert = 0;
                                    // When this stays empty, the row's text alerts are set to
                                    // null.
                                    var id_analyte_text_alert = "";

                                    // The range filter reads app_code_or_method_exam exactly as
                                    // the insert branch does.
                                    var rango_equivalente = _context.AnalyteAgeGenderRanges
                                    .Where(x => is_simple ? x.id_app_code_method == app_code_or_method_exam : x.id_exam_method == app_code_or_method_exam)
                                    .Where(x => x.id_analyte == analito_procesar.analyte.id_analyte)
                                    .Where(x => x.is_active == true)
                                    .ToList();

                                    // Holds the range picked for the overwritten row.
                                    AnalyteAgeGenderRange range_selected = new AnalyteAgeGenderRange();
                                    // The first active range is the default when none matches the
                                    // patient's age and gender.
                                    range_selected = rango_equivalente.Count > 0 ? rango_equivalente.FirstOrDefault() : null;



                                    // First throws if the patient row is missing, and the record
                                    // then stops.
                                    var paciente = _context.Patients.Where(x => x.id_patient == work_order.id_patient).First();
                                    // The age in days from get_age is the value compared with each
                                    // range's bounds.
                                    int age = get_age(paciente.birthday);
                                    // A range with a null gender still applies to this patient.
                                    var gender = paciente.id_gender;

                                    // As in the insert branch, the last matching range in list
                                    // order wins.
                                    foreach (var range_equival in rango_equivalente)
                                    {
                                        // Under the first test, an age equal to days_from falls in
                                        // the range and an age equal to days_to does not.
                                        if (age >= range_equival.days_from && age < range_equival.days_to)
                                        {

                                            // A range without a gender matches any patient.
                                            if (range_equival.id_gender == null)
                                                range_selected = range_equival;
                                            else if (range_equival.id_gender == gender)
                                                range_selected = range_equival;
                                        }
                                        else if (age > range_equival.days_from && age <= range_equival.days_to)
                                        {

                                            // Reached only when the first test fails, for example
                                            // when the age equals days_to.
                                            if (range_equival.id_gender == null)
                                                range_selected = range_equival;
                                            else if (range_equival.id_gender == gender)
                                                range_selected = range_equival;
                                        }
                                    }

                                    // Without a range, the overwritten row loses any range and
                                    // alerts it had before.
                                    if (range_selected != null)
                                    {
                                        // The id of the chosen range replaces the one stored
                                        // earlier.
                                        id_analyte_age_gender = range_selected.id_analyte_age_gender_range;

                                        // Only the first active number alert of the range is used.
                                        var analyteNumberAlertInstance = _context.AnalyteNumberAlerts.Where(x => x.id_analyte_age_gender_range == range_selected.id_analyte_age_gender_range)
                                        .Where(x => x.is_active == true)
                                        .FirstOrDefault();

                                        // Every active text alert id of the range is collected.
                                        var analyteTextAlertIds = _context.AnalyteTextAlerts.Where(x => x.id_analyte_age_gender_range == range_selected.id_analyte_age_gender_range)
                                            .Where(x => x.is_active == true).Select(a => a.id_analyte_text_alert).ToList();

                                        // The value stays 0 when the range has no active number
                                        // alert.
                                        if (analyteNumberAlertInstance != null)
                                        {
                                            // Stores the id of that single number alert.
                                            id_analyte_number_alert = analyteNumberAlertInstance.id_analyte_number_alert;
                                        }

                                        // Written as a bracketed list, for example "[4, 9]".
                                        if (analyteTextAlertIds.Count > 0)
                                        {
                                            // The ids are joined with a comma and a space, in the
                                            // order the query returns them.
                                            string idsString = string.Join(", ", analyteTextAlertIds);
                                            // The brackets wrap the joined ids, as in the insert
                                            // branch.
                                            id_analyte_text_alert = "[" + idsString + "]";

                                        }
                                    }

                                    // This is the parsed number that overwrites the stored one. It
                                    // stays 0 for text analytes.
                                    float NumberCapture = 0;

                                    // Holds the text to store, and stays empty for numeric
                                    // analytes.
                                    string resultado_string = "";
                                    // Set to false only by a failed or infinite numeric parse.
                                    var numero_valido = true;
                                    // Type 6 is text here too, so the value is read as text and
                                    // not parsed as a number.
                                    if (analito_procesar.analyte.id_type_analyte == 6)
                                    {
                                        // This is the raw analyzer text before any equivalence is
                                        // applied.
                                        resultado_string = Convert.ToString(item.resultado);

                                        // Only an exact match on text_from for this app code is
                                        // replaced.
                                        var analyteTextEquivalenceInstance = _context.AppCodeTextEquivalences
                                        .Where(x => x.id_app_code == analito_procesar.appCode.id_app_code && x.text_from == resultado_string).FirstOrDefault();

                                        // Text with no equivalence is kept as received.
                                        if (analyteTextEquivalenceInstance != null)
                                        {
                                            // The mapped text is both stored and logged.
                                            resultado_string = analyteTextEquivalenceInstance.text_to;
                                        }


                                    }
                                    else
                                    {
                                        // The first attempt parses the raw value as received.
                                        try
                                        {
                                            // The parse uses the host culture, as in the insert
                                            // branch.
                                            NumberCapture = float.Parse(Convert.ToString(item.resultado));
                                            // Infinity is rejected, so it never overwrites a
                                            // stored value.
                                            if (float.IsInfinity(NumberCapture))
                                            {
                                                // The existing row then keeps its earlier value.
                                                numero_valido = false;
                                            }
                                        }
                                        catch (Exception e1)
                                        {

                                            // Quotes and every letter b are removed before the
                                            // second attempt.
                                            var resultado_string_interface = Convert.ToString(item.resultado).Replace("'", "").Replace("b", "");

                                            // The second attempt parses the cleaned text.
                                            try
                                            {
                                                // Parses the cleaned text once more.
                                                NumberCapture = float.Parse(resultado_string_interface);
                                                // An infinite value is rejected here as well.
                                                if (float.IsInfinity(NumberCapture))
                                                {
                                                    // The earlier stored value stays unchanged.
                                                    numero_valido = false;
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                // Both attempts failed, so the existing row keeps
                                                // its earlier value.
                                                numero_valido = false;
                                            }

                                        }
                                    }


                                    // A false value leaves the stored row and the log untouched.
                                    if (numero_valido)
                                    {
                                        /*| Analito | Numero | Texto | rango_equivalecia */
                                        work_order_exam_analyte.number = analito_procesar.analyte.id_type_analyte == 6 ? null : NumberCapture;
                                        // Only the value, method and range fields are overwritten.
                                        // The user, validation date, validating user, interface
                                        // flag, curve flag and precoded text keep what the row
                                        // already had.
                                        work_order_exam_analyte.text = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : null;
                                        // The method resolved for this item replaces the stored
                                        // one.
                                        work_order_exam_analyte.id_method = id_metodo;
                                        // The id that chose the range column is stored as well.
                                        work_order_exam_analyte.id_app_code_or_method_exam = app_code_or_method_exam;
                                        // A range id of 0 means no range matched.
                                        work_order_exam_analyte.id_analyte_age_gender_range = id_analyte_age_gender;
                                        // A number alert of 0 means none.
                                        work_order_exam_analyte.id_analyte_number_alert = id_analyte_number_alert;
                                        // Empty text alerts are saved as null, the same as on
                                        // insert.
                                        work_order_exam_analyte.ids_analyte_text_alerts = id_analyte_text_alert.Length > 0 ? id_analyte_text_alert : null;

                                        // The row is already tracked, so this writes an UPDATE and
                                        // not an INSERT.
                                        _context.SaveChanges();
                                        // The item counts as handled even though it replaced an
                                        // earlier value.
                                        existe = true;
                                        // The log states that this analyte already had a value,
                                        // which has now been replaced.
                                        Console.WriteLine("NIM: -" + result.nim + "- Analito PROCESO ANTERIORMENTE: " + item.app_code?.ToString());

                                        #region GUARDAD LOGS


                                        #region  2 GUARDAR LOGS
                                        // Set only when a new log row is created.
                                        WorkOrderExamLogs work_order_exam_logs = null;

                                        // The status written into the log entry.
                                        int id_estatus = 3;
                                        // The target status for the transition chain.
                                        int id_estatus_aux = 3;
                                        // Stays empty when no log row exists yet.
                                        var logs = new List<ExamLog>();

                                        // At most one log row is read, the first one returned.
                                        var workOrderLogs = _context.WorkOrderExamLog.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam).FirstOrDefault();

                                        // A row with a history gets the new entry appended.
                                        if (workOrderLogs != null)
                                        {
                                            // A null history starts a new log row with one entry.
                                            if (workOrderLogs.logs == null)
                                            {
                                                // The capture is the overwriting value, formatted in
                                                // the host culture.
                                                var log = new ExamLog()
                                                {
                                                    created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                    id_user = null,
                                                    id_estatus = id_estatus,
                                                    id_exam = prueba.workOrderExam.id_exam,
                                                    capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : NumberCapture.ToString(),
                                                    id_exam_method = id_exam_method,
                                                    id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                    id_analyte = analito_procesar.analyte.id_analyte
                                                };
                                                // This is the first entry of the new array.
                                                logs.Add(log);

                                                // The array is serialized into the logs column.
                                                var logs_serialize = JsonConvert.SerializeObject(logs);

                                                // The new row is keyed by work order and work-order
                                                // exam.
                                                work_order_exam_logs = new WorkOrderExamLogs()
                                                {
                                                    id_work_order = prueba.workOrderExam.id_work_order,
                                                    id_work_order_exam = prueba.workOrderExam.id_work_order_exam,
                                                    logs = logs_serialize
                                                };

                                                // The row is added as new and tracked.
                                                _context.WorkOrderExamLog.Add(work_order_exam_logs);
                                                // This saves the log row before the status.
                                                _context.SaveChanges();

                                                // The exam status is set to 3.
                                                _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                                .FirstOrDefault().id_estatus_exam = id_estatus;
                                                // This saves the status change.
                                                _context.SaveChanges();
                                            }
                                            else
                                            {
                                                // Reads the existing history so the new entry can be
                                                // appended.
                                                logs = JsonConvert.DeserializeObject<List<ExamLog>>(workOrderLogs.logs);

                                                // Last() throws on an empty array, and the catch
                                                // then skips the rest of the record.
                                                var last_log = logs.Last();

                                                // Defaults to the target status.
                                                id_estatus = id_estatus_aux;

                                                // This is the branch that runs, because the target
                                                // status was set to 3 above.
                                                if (id_estatus_aux == 3)
                                                {
                                                    // For example, a last status of 14 becomes 3.
                                                    if (last_log.id_estatus == 1 || last_log.id_estatus == 2 || last_log.id_estatus == 3 || last_log.id_estatus == 14 || last_log.id_estatus == 17 || last_log.id_estatus == 11)
                                                    {
                                                        // The status moves to the target.
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        // Any other last status is carried forward.
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 4)
                                                {
                                                    // Moves to 4 only when the last status was 3.
                                                    if (last_log.id_estatus == 3)
                                                    {
                                                        // The status becomes the target 4.
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        // The last status is kept.
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 5)
                                                {
                                                    // Moves to 5 only when the last status was 4.
                                                    if (last_log.id_estatus == 4)
                                                    {
                                                        // The status becomes the target 5.
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        // The last status is kept.
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 6)
                                                {
                                                    // Moves to 6 only when the last status was 4.
                                                    if (last_log.id_estatus == 4)
                                                    {
                                                        // The status becomes the target 6.
                                                        id_estatus = id_estatus_aux;
                                                    }
                                                    else
                                                    {
                                                        // The last status is kept.
                                                        id_estatus = last_log.id_estatus;
                                                    }
                                                }
                                                else if (id_estatus_aux == 13)
                                                {
                                                    // A target of 13 always maps to 15.
                                                    id_estatus = 15;
                                                }
                                                else if (id_estatus_aux == 7)
                                                {
                                                    // A target of 7 maps to 9.
                                                    id_estatus = 9;
                                                }
                                                else if (id_estatus_aux == 8)
                                                {
                                                    // A target of 8 maps to 9 as well.
                                                    id_estatus = 9;
                                                }

                                                // The new entry records the status decided above.
                                                var log = new ExamLog()
                                                {
                                                    created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                    id_user = null,
                                                    id_estatus = id_estatus,
                                                    id_exam = prueba.workOrderExam.id_exam,
                                                    capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : NumberCapture.ToString(),
                                                    id_exam_method = id_exam_method,
                                                    id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                    id_analyte = analito_procesar.analyte.id_analyte
                                                };
                                                // The entry is appended to the end of the history.
                                                logs.Add(log);

                                                // The extended array replaces the stored JSON.
                                                var logs_serialize = JsonConvert.SerializeObject(logs);

                                                // The tracked row is changed in place, so it is
                                                // updated and not inserted again.
                                                workOrderLogs.id_work_order = prueba.workOrderExam.id_work_order;
                                                // Keeps the row tied to the same work-order exam.
                                                workOrderLogs.id_work_order_exam = prueba.workOrderExam.id_work_order_exam;
                                                // The full array overwrites the previous text.
                                                workOrderLogs.logs = logs_serialize;
                                                // This saves the history before the status.
                                                _context.SaveChanges();

                                                // This sets the exam status on the tracked
                                                // work-order exam.
                                                _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                                .FirstOrDefault().id_estatus_exam = id_estatus;
                                                // This saves the status that was decided above.
                                                _context.SaveChanges();


                                            }
                                        }
                                        else
                                        {
                                            // No log row exists yet, so the first entry uses
                                            // status 3.
                                            var log = new ExamLog()
                                            {
                                                created_at = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt"),
                                                id_user = null,
                                                id_estatus = id_estatus,
                                                id_exam = prueba.workOrderExam.id_exam,
                                                capture = analito_procesar.analyte.id_type_analyte == 6 ? resultado_string : NumberCapture.ToString(),
                                                id_exam_method = id_exam_method,
                                                id_type_analyte = analito_procesar.analyte.id_type_analyte,
                                                id_analyte = analito_procesar.analyte.id_analyte
                                            };
                                            // The history starts with this entry.
                                            logs.Add(log);

                                            // The one-entry array is serialized.
                                            var logs_serialize = JsonConvert.SerializeObject(logs);

                                            // Creates the log row for this work-order exam.
                                            work_order_exam_logs = new WorkOrderExamLogs()
                                            {
                                                id_work_order = prueba.workOrderExam.id_work_order,
                                                id_work_order_exam = prueba.workOrderExam.id_work_order_exam,
                                                logs = logs_serialize
                                            };

                                            // The new log row is tracked.
                                            _context.WorkOrderExamLog.Add(work_order_exam_logs);
                                            // This inserts the log row.
                                            _context.SaveChanges();

                                            // The exam status is set to 3.
                                            _context.WorkOrderExam.Where(x => x.id_work_order_exam == prueba.workOrderExam.id_work_order_exam)
                                            .FirstOrDefault().id_estatus_exam = id_estatus;
                                            // This saves the status.
                                            _context.SaveChanges();

                                        }

                                        #endregion



                                        #endregion

                                    }
                                    else
                                    {
                                        // The parse failed, so the existing analyte row is left as
                                        // it was.
                                        Console.WriteLine("NIM: -" + result.nim + "- Analito NO procesado: " + item.app_code?.ToString());
                                    }
                                }
                                #endregion
                            }
                        }

                        // Reached after every exam has been tried. A false value means no exam had
                        // this code or its value could not be parsed.
                        if (!existe)
                        {
                            // This message also appears when the parse failed in one exam and the
                            // code matched no other exam.
                            Console.WriteLine("NIM: -" + result.nim + "- Analito NO procesado: " + item.app_code?.ToString());
                        }

                    }
                    #endregion

                    // Reached only when every item finished without an exception.
                    Console.WriteLine("NIM FINALIZADO");
                    // Repeats the NIM without dashes.
                    Console.WriteLine("NIM: " + result.nim);
                    // MachineModel was loaded by the Include on the machine query, so reading it
                    // here sends no further query.
                    Console.WriteLine("NIM: -" + result.nim + "- MAQUINA: " + machine_instance.MachineModel.model);
                    // This separator ends the log block for the record.
                    Console.WriteLine("-----------------------");

                    // This flushes any tracked change not yet saved, such as a method id filled in
                    // above.
                    _context.SaveChanges();


                    #region 4 MARCAMOS COMO TERMINADA LA PETICION EN EL MONGO
                    // The source record is flagged as done only after every item was handled
                    // without an exception. A throw anywhere above leaves it unflagged.
                    mongoDB.GetCollection<ResultViewModel>(config["MongoDB:Collection"]).UpdateOne(
                            x => x.Id == result.Id,
                            Builders<ResultViewModel>.Update.Set(x => x.flag, true)
                        );
                    #endregion

                }
                catch (Exception e1)
                {
                    // Only the message is printed, without the stack trace or the exception type.
                    Console.WriteLine(e1.Message);
                    // Prints the NIM and the codes seen so far. For example, "123--GLU" means the
                    // failure came while GLU, the first item, was being handled.
                    Console.WriteLine(analito_res_app_code == null ? "Sin mensaje" : analito_res_app_code);
                    // This marks the end of the error block.
                    Console.WriteLine("*********");
                }

            }


        }






    }

    /// <summary>
    /// Returns an age in days for comparison with days_from and days_to on the reference ranges.
    /// Under one year it is the exact day count. From one year on it is whole years times 365, so
    /// the leftover days are dropped. Example: 800 days gives 800 / 365 = 2 by integer division,
    /// and the result is 2 * 365 = 730. A date of birth in the future gives a negative count.
    /// </summary>
    public static int get_age(DateTime dob)
    {
        // Uses local time. For a birth date whose Kind differs, DateTime subtraction ignores Kind,
        // so no conversion happens.
        var timeSpan = DateTime.Now - dob;

        // Days counts whole days only, so a partial day is dropped.
        int days = timeSpan.Days;

        // The division is between ints, so it already truncates before the value becomes a double.
        // The Math.Truncate that follows leaves it unchanged.
        double years = days / 365;
        years = Math.Truncate(years);
        // Under 365 days the exact count is returned, so for example 364 days gives 364.
        if (years == 0)
        {
            // A negative count also comes back here, because -10 / 365 is 0.
            return days;
        }
        else
        {

            // For example, 365 days gives 365, and 729 days also gives 365.
            return (int)(years * 365);
        }
    }


    /// <summary>
    /// Truncates a numeric string to a fixed number of integer and decimal digits, then zero-pads
    /// both parts on the left. Digits beyond the limit are cut, not rounded. Example: (3, 2,
    /// "12.345") gives "012.34", and (3, 0, "12345") gives "123". An empty input gives "0".
    /// </summary>
    private static string format_result_analyte_number(int num_integers, int num_decimals, string result)
    {
        // Filled only by one of the two branches below.
        string new_result = "";

        // Throws if result is null, because Length is read directly.
        if (result.Length > 0)
        {
            // Only '.' splits the parts. A comma is kept as part of the integer text.
            string[] valores_analito = result.Split('.');

            string integers = "";
            string decimals = "";

            // A third part, as in "1.2.3", is ignored.
            string string_valor_entero = valores_analito[0];
            // With no decimal point, the decimal part starts as "0", which pads to e.g. "00" for
            // two decimals.
            string string_valor_decimal = valores_analito.Length > 1 ? valores_analito[1] : "0";


            // Keeps the leftmost characters, so a sign or extra digits count toward num_integers.
            for (int i = 0; i < string_valor_entero.Length; i++)
            {
                // Stops once num_integers characters have been copied.
                if (i == num_integers)
                {
                    break;
                }
                // Copies one character at a time from the left.
                integers = integers + string_valor_entero[i];
            }

            // Keeps at most num_decimals characters from the left of the decimal text.
            for (int i = 0; i < string_valor_decimal.Length; i++)
            {
                if (i == num_decimals)
                {
                    // Any further decimal digits are dropped without rounding.
                    break;
                }
                // Copies one decimal character at a time.
                decimals = decimals + string_valor_decimal[i];
            }

            // Padding happens only when the kept part is shorter than num_integers, for example
            // "7" with 3 gives "007".
            integers = integers.PadLeft(num_integers, '0');
            // PadLeft never cuts, so the kept decimals are at most num_decimals long.
            decimals = decimals.PadLeft(num_decimals, '0');

            // When num_integers is 0, the integer part is written as "0" even if the input had
            // digits.
            new_result = (num_integers == 0 ? "0" : integers) + (num_decimals == 0 ? "" : "." + decimals);
        }
        else
        {
            // An empty input gives "0", whatever the digit counts are.
            new_result = "0";
        }

        // The result is a string, and no number is parsed here.
        return new_result;
    }



}
