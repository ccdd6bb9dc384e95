/*
 * Builds two PDFs for a work order with PdfSheet: the patient's ticket and a sheet of sample
 * stickers. makeTicket reads the order, its summary from WorkOrderService, the branch, the
 * billable tests and the payments, writes them as lines in a fixed order and saves the file under
 * Temp. printStickers picks the exams to print and saves a WorkOrderSticker first so its generated
 * id is known. A second save then records each exam against that sticker and as printed. Both
 * begin with Order, so a missing work order fails before anything is read or written.
 */
using Kernel.Data;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// The ticket a work order's patient takes home (tests, prices, payments, results password) and the
    /// sample stickers of its tests, as PDFs.
    /// </summary>
    public class PrintTicketService : IPrintTicketService
    {
        private readonly DbContextKernel _context;

        public PrintTicketService(DbContextKernel context)
        {
            _context = context;
        }

        /// <summary>
        /// Shared lookup by key, throwing KernelNotFoundException when no row comes back.
        /// </summary>
        private async Task<WorkOrder> Order(int id_work_order) =>
            await _context.WorkOrder.FindAsync(id_work_order) ?? throw new KernelNotFoundException("Work order not found");

        /// <summary>Writes the ticket to Storage/Temp and returns its name without ".pdf".</summary>
        public async Task<string> makeTicket(int id_work_order)
        {
            var order = await Order(id_work_order);
            var work = new WorkOrderService(_context);
            var row = await work.GetInformationWorkOrder(new DTO.Configuration.WorkOrder.GetInformationWorkOrder { id_work_order = id_work_order });
            // IgnoreQueryFilters lets a branch hidden by the context's query filters still head
            // the ticket; when no branch is found, the three branch lines are given null.
            var branch = await _context.Branch.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.id_branch == order.id_branch);
            // Drops only rows that have no id_profile but belong to an order profile, so exams
            // that come inside a profile get no line of their own beside it.
            var tests = (await work.ListTestWorkOrder(id_work_order)).Where(x => x.id_profile != null || x.id_work_order_profile == null).ToList();
            // Left join: a payment keeps its amount line even when its pay method is not found,
            // and then has a null method name.
            var payments = await (from p in _context.WorkOrderPayments.Where(x => x.id_work_order == id_work_order)
                                  join m in _context.PayMethod.IgnoreQueryFilters() on p.id_pay_method equals m.id_pay_method into ms
                                  from m in ms.DefaultIfEmpty()
                                  select new { m.name, p.amount }).ToListAsync();
            // The page height grows by 14 for each test and payment line: 3 tests and 2 payments
            // give 400 + 14 * 5 = 470.
            var sheet = new PdfSheet(226, 400 + 14 * (tests.Count + payments.Count), 8)
                .Line(branch?.name, true).Line(branch?.address).Line(branch?.number_phone)
                .Line($"NIM: {order.nim}", true).Line($"Fecha: {order.created_at:dd/MM/yyyy HH:mm}").Line($"Paciente: {row.name_patient}").Line("");
            tests.ForEach(x => sheet.Line($"{x.name}  ${x.price:N2}"));
            sheet.Line("").Line($"Descuento: ${row.discount:N2}").Line($"Total: ${row.total:N2}", true);
            payments.ForEach(x => sheet.Line($"{x.name}  ${x.amount:N2}"));
            sheet.Line($"Saldo: ${row.balance:N2}", true).Line("")
                .Line("Consulte sus resultados con:").Line($"NIM {order.nim}  Contraseña {order.password}", true);
            // The GUID keeps two tickets of one NIM apart; only the bare name goes back, without
            // folder or .pdf.
            return Path.GetFileNameWithoutExtension(sheet.Save("Temp", $"ticket-{order.nim}-{Guid.NewGuid():N}.pdf"));
        }

        /// <summary>
        /// One sticker (page) for each test of the order not printed yet, or for the ones given; a reprint
        /// prints them again. Records the stickers printed, writes them to Storage/Stickers and returns the file name.
        /// </summary>
        public async Task<string> printStickers(int id_work_order, List<int> ids_work_order_exam = null, bool reprint = false)
        {
            var order = await Order(id_work_order);
            var patient = await _context.Patients.FindAsync(order.id_patient);
            // Without reprint, an exam that already has a PrintedStickerExam row is skipped; with
            // reprint, the ids given, or all the order's exams, print again.
            var exams = await _context.WorkOrderExam
                .Where(x => x.id_work_order == id_work_order && (ids_work_order_exam == null || ids_work_order_exam.Contains(x.id_work_order_exam)))
                .Where(x => reprint || !_context.PrintedStickerExam.Any(p => p.id_work_order_exam == x.id_work_order_exam))
                .Select(x => new { x.id_work_order_exam, x.exam.name }).ToListAsync();
            // Also reached when the ids given match none of this order's exams.
            if (exams.Count == 0) throw new KernelConflictException("The stickers of this work order are already printed");

            // Saved on its own first so id_work_order_sticker exists before the link rows and the
            // file name use it; its created_at is printed on every sticker and stored on every
            // printed row.
            var sticker = new WorkOrderSticker { id_work_order = id_work_order, created_at = DateTime.Now };
            _context.WorkOrderSticker.Add(sticker);
            await _context.SaveChangesAsync();
            var sheet = new PdfSheet(144, 72, 7);
            foreach (var exam in exams)
            {
                sheet.Page().Line(order.nim, true).Line(WorkOrderService.Name(patient)).Line(exam.name).Line($"{sticker.created_at:dd/MM/yyyy HH:mm}");
                _context.WorkOrderStickerExam.Add(new WorkOrderStickerExam { id_work_order_sticker = sticker.id_work_order_sticker, id_work_order_exam = exam.id_work_order_exam });
                _context.PrintedStickerExam.Add(new PrintedStickerExam { id_work_order_exam = exam.id_work_order_exam, created_at = sticker.created_at });
            }
            await _context.SaveChangesAsync();
            return sheet.Save("Stickers", $"stickers-{order.nim}-{sticker.id_work_order_sticker}.pdf");
        }
    }
}
