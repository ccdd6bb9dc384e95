/*
 * Builds the results of a work order and turns them into PDF sheets, saved to storage or mailed.
 * Order finds the order by NIM and checks the password unless told not to. Results gathers the
 * order's exams and their analyte values, keeping validated ones only when asked and dropping
 * exams left empty. Sheet lays them out with PdfSheet and returns the saved file name. The public
 * methods differ in folder, title, mode and whether the password is checked.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.PrintResultCaptures;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Results of a work order, found by its NIM (and the password of its ticket for the patient), as a PDF sheet.
    /// A download (mode 1) holds the validated results only; a preview (mode 0) all of them, marked preliminary.
    /// is_printed: the sheet goes on pre-printed paper, so the logo is left off. lista_exames: id_exam of the tests
    /// to print (null: all). type: id of the print type named in the heading.
    /// </summary>
    public class PrintResultService : IPrintResultService
    {
        private readonly DbContextKernel _context;
        private readonly IConfiguration _config;
        private readonly IEmailService _emailService;

        public PrintResultService(DbContextKernel context, IConfiguration config, IEmailService emailService)
        {
            _context = context;
            _config = config;
            _emailService = emailService;
        }

        private async Task<WorkOrder> Order(string nim, string password, bool check = true)
        {
            var order = await _context.WorkOrder.FirstOrDefaultAsync(x => x.nim == nim) ?? throw new KernelNotFoundException("Work order not found");
            // SendResultForEmail, MakeResult and MakeResultMicrobiology pass check false, so they
            // need only the NIM.
            if (check && order.password != password) throw new KernelForbiddenException("Wrong password");
            return order;
        }

        /// <summary>
        /// Each analyte shows its InfoAnalyte name when linked, else its own name, sorted by
        /// print_order; the filter on empty analytes runs in memory after loading, so with
        /// validated true an exam with no validated values is dropped.
        /// </summary>
        private async Task<MedicalResultsView> Results(WorkOrder order, List<int> exams, bool validated) => new MedicalResultsView
        {
            nim = order.nim, created_at = order.created_at, patient = WorkOrderService.Name(await _context.Patients.FindAsync(order.id_patient)),
            exams = (await _context.WorkOrderExam.Where(x => x.id_work_order == order.id_work_order && (exams == null || exams.Contains(x.id_exam)))
                .Select(x => new ExamResultView
                {
                    id_work_order_exam = x.id_work_order_exam, id_exam = x.id_exam, name = x.exam.name,
                    analytes = (from r in _context.WorkOrderExamResult.Where(r => r.id_work_order_exam == x.id_work_order_exam)
                                join a in _context.WorkOrderExamAnalyte on r.id_work_order_exam_result equals a.id_work_order_exam_result
                                join n in _context.Analytes on a.id_analyte equals n.id_analyte
                                join i in _context.InfoAnalyte on n.id_info_analyte equals i.id_info_analyte into info
                                from i in info.DefaultIfEmpty()
                                where !validated || a.date_validation != null
                                orderby n.print_order
                                select new AnalyteResultView { name = i.name ?? n.name, number = a.number, text = a.text, validated = a.date_validation != null }).ToList()
                }).ToListAsync()).Where(x => x.analytes.Count > 0).ToList()
        };

        public async Task<MedicalResultsView> GetResultFromNimAndPassword(string nim, string password) =>
            await Results(await Order(nim, password), null, true);

        // Writes the sheet under Storage/folder and returns its name, or "" when there is nothing to print.
        private async Task<string> Sheet(WorkOrder order, string folder, string name, int mode, bool is_printed, string title, int type = 0, List<int> exams = null, bool letter = false)
        {
            // mode 1 asks for validated analytes only; every other mode gets all of them.
            var results = await Results(order, exams, mode == 1);
            // With no exam left, no file is written and "" is returned; each caller turns that
            // into its own exception.
            if (results.exams.Count == 0) return "";
            // letter passes 612 by 792 to PdfSheet; otherwise its default size is used.
            var sheet = letter ? new PdfSheet(612, 792) : new PdfSheet();
            // The logo file name comes from the GlobalVariables:logo setting, under
            // Storage/Images/DefaultLogo.
            if (!is_printed) sheet.Image(Path.Combine("Storage", "Images", "DefaultLogo", _config["GlobalVariables:logo"]));
            // type defaults to 0; FindAsync gives null for a missing PrintType, and ?. then passes
            // null as that line.
            sheet.Line(title + (mode == 0 ? " (preliminar)" : ""), true).Line((await _context.PrintType.FindAsync(type))?.name)
                .Line($"NIM: {order.nim}    Fecha: {order.created_at:dd/MM/yyyy}").Line($"Paciente: {results.patient}").Line("");
            foreach (var exam in results.exams)
            {
                sheet.Line(exam.name, true);
                // Only unvalidated analytes get the trailing asterisk, which happens only outside
                // mode 1.
                exam.analytes.ForEach(x => sheet.Line($"{x.name}: {x.result}{(x.validated ? "" : " *")}", false, 12));
            }
            return sheet.Save(folder, name);
        }

        /// <summary>
        /// The file goes to Temp under a name with the NIM and a fresh GUID, so repeated downloads
        /// get separate files; here the password must match.
        /// </summary>
        public async Task<string> DownloadSheetResults(string nim, string password, int type, int mode, bool is_printed, bool is_micro_sanitary, List<int> lista_exames = null, bool letter = false) =>
            await Sheet(await Order(nim, password), "Temp", $"results-{nim}-{Guid.NewGuid():N}.pdf", mode, is_printed,
                is_micro_sanitary ? "Microbiología sanitaria" : "Resultados de laboratorio", type, lista_exames, letter);

        /// <summary>Mails the validated results to the patient and to the doctor's address, if given.</summary>
        public async Task SendResultForEmail(string nim, int userId, string doctor, List<int> lista_exames)
        {
            var order = await Order(nim, null, false);
            // Recipients are the patient's e-mail and doctor, blanks dropped, joined by commas: a
            // patient with an address and a null doctor gives just that address.
            var to = string.Join(",", new[] { (await _context.Patients.FindAsync(order.id_patient))?.email, doctor }.Where(x => !string.IsNullOrWhiteSpace(x)));
            if (to == "") throw new KernelConflictException("There is no e-mail address to send the results to");
            // Mode 1 with is_printed false: validated results only, with the logo.
            var name = await Sheet(order, "Temp", $"results-{nim}-{Guid.NewGuid():N}.pdf", 1, false, "Resultados de laboratorio", 0, lista_exames);
            if (name == "") throw new KernelNotFoundException("There are no validated results");
            var user = await _context.Users.FindAsync(userId);
            // The note names the sender by name, else username, and is left out when userId
            // matches no user.
            await _emailService.Send(to, $"Resultados {nim}", $"Se adjuntan los resultados de la orden {nim}.{(user == null ? "" : $" Enviados por {user.name ?? user.username}.")}",
                KernelStorage.PathFor("Temp", name));
        }

        /// <summary>Writes the sheet of the order to Storage/Results/{nim}.pdf.</summary>
        public async Task MakeResult(string nim, int mode, bool is_printed)
        {
            // The password is not checked here; mode decides between validated and all results.
            if (await Sheet(await Order(nim, null, false), "Results", $"{nim}.pdf", mode, is_printed, "Resultados de laboratorio") == "")
                throw new KernelNotFoundException("There are no results");
        }

        public async Task MakeResultMicrobiology(string nim, bool is_printed)
        {
            // Always mode 1, with a -micro name, so this sheet and the MakeResult one can both sit
            // in Results for the same order.
            if (await Sheet(await Order(nim, null, false), "Results", $"{nim}-micro.pdf", 1, is_printed, "Microbiología") == "")
                throw new KernelNotFoundException("There are no results");
        }
    }
}
