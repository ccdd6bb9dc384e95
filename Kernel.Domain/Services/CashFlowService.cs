/*
 * Records branch cash openings, closings and global movements, and prints them to PDF through
 * PdfSheet. Create enforces the open and close turns of each branch from its latest row. It saves
 * the row to get its id, and only for a closing then attaches the counted payments and the paid
 * work orders not yet held by a closing. The print methods read these rows back and look up pay
 * method and branch names with query filters ignored.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.CashFlow;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// A branch's cash is opened and closed by turns. A closing keeps the amount counted for each pay method and
    /// the work orders paid in the branch that no closing holds yet. Global movements are apart from the turns.
    /// </summary>
    public class CashFlowService : ICashFlowService
    {
        private readonly DbContextKernel _context;

        public CashFlowService(DbContextKernel context)
        {
            _context = context;
        }

        public async Task<int> Create(CreateViewModel model, int id_user)
        {
            // The latest row by id decides the state; a branch with no rows, or whose latest row
            // is a closing, has its cash closed.
            var last = await _context.CashFlow.Where(x => x.id_branch == model.id_branch).OrderByDescending(x => x.id_cash_flow).FirstOrDefaultAsync();
            // The left side is true while the cash is open and must equal is_closing. For example,
            // after a closing the left side is false, so another closing throws and an opening
            // passes.
            if ((last != null && !last.is_closing) != model.is_closing)
                throw new KernelConflictException(model.is_closing ? "The cash of this branch is not open" : "The cash of this branch is already open");
            var row = model.Copy(new CashFlow { id_user = id_user, created_at = DateTime.Now });
            _context.CashFlow.Add(row);
            // This save comes first so that row.id_cash_flow holds the generated key the detail
            // rows need.
            await _context.SaveChangesAsync();
            if (model.is_closing)
            {
                _context.CashFlowPayments.AddRange(model.payments.Select(x => x.Copy(new CashFlowPayments { id_cash_flow = row.id_cash_flow })));
                // Links every work order of the branch that has a payment and no
                // CashFlowWorkOrders row yet, whatever its payment date. Distinct gives one link
                // per order even with several payments.
                _context.CashFlowWorkOrders.AddRange(await (from p in _context.WorkOrderPayments
                                                            join w in _context.WorkOrder on p.id_work_order equals w.id_work_order
                                                            where w.id_branch == model.id_branch && !_context.CashFlowWorkOrders.Any(c => c.id_work_order == w.id_work_order)
                                                            select p.id_work_order).Distinct()
                    .Select(x => new CashFlowWorkOrders { id_cash_flow = row.id_cash_flow, id_work_order = x }).ToListAsync());
                await _context.SaveChangesAsync();
            }
            return row.id_cash_flow;
        }

        public async Task<int> CreateGlobal(CreateViewModelGlobal model, int id_user)
        {
            var row = model.Copy(new GlobalCashFlow { id_user = id_user, created_at = DateTime.Now });
            _context.GlobalCashFlow.Add(row);
            await _context.SaveChangesAsync();
            return row.id_global_cash_flow;
        }

        /// <summary>
        /// IgnoreQueryFilters lets a pay method that the context's filters would hide still print
        /// its name; an unknown id gives null.
        /// </summary>
        private async Task<string> Name(int id_pay_method) => (await _context.PayMethod.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.id_pay_method == id_pay_method))?.name;

        /// <summary>The ticket of an opening or closing; returns its name in Storage/Temp without ".pdf".</summary>
        public async Task<string> PrintTicket(int id_cash_flow)
        {
            var row = await _context.CashFlow.FindAsync(id_cash_flow) ?? throw new KernelNotFoundException("Cash flow not found");
            var branch = await _context.Branch.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.id_branch == row.id_branch);
            var sheet = new PdfSheet(226, 600, 8).Line(branch?.name, true).Line(row.is_closing ? "Cierre de caja" : "Apertura de caja", true)
                .Line($"Fecha: {row.created_at:dd/MM/yyyy HH:mm}").Line($"Usuario: {(await _context.Users.FindAsync(row.id_user))?.username}")
                .Line($"Importe: ${row.amount:N2}").Line(row.comment);
            foreach (var p in await _context.CashFlowPayments.Where(x => x.id_cash_flow == id_cash_flow).ToListAsync())
                sheet.Line($"{await Name(p.id_pay_method)}: ${p.amount:N2}");
            sheet.Line($"Órdenes: {await _context.CashFlowWorkOrders.CountAsync(x => x.id_cash_flow == id_cash_flow)}");
            // The random Guid keeps repeated prints of the same flow from writing to the same
            // file.
            return Path.GetFileNameWithoutExtension(sheet.Save("Temp", $"cash-{id_cash_flow}-{Guid.NewGuid():N}.pdf"));
        }

        /// <summary>
        /// The cash closing of a branch over the dates: per pay method what the work orders were paid and what the
        /// closings counted, then the openings, closings and global movements; returns the name without ".pdf".
        /// </summary>
        public async Task<string> PrintCashClosing(PrintCashClosingViewModel model)
        {
            // The day after date_end at midnight is used with a strict less-than, so the whole
            // last day counts. For example, a date_end of day D at 15:00 gives D+1 at 00:00.
            // date_ini keeps its time of day.
            var end = model.date_end.Date.AddDays(1);
            var flows = await _context.CashFlow.Where(x => x.id_branch == model.id_branch && x.created_at >= model.date_ini && x.created_at < end).ToListAsync();
            var ids = flows.Select(x => x.id_cash_flow).ToList();
            // Charged amounts come from the payment's own date and the order's branch, not from
            // the closings they fall under.
            var paid = await (from p in _context.WorkOrderPayments
                              join w in _context.WorkOrder on p.id_work_order equals w.id_work_order
                              where w.id_branch == model.id_branch && p.created_at >= model.date_ini && p.created_at < end
                              select new { p.id_pay_method, p.amount }).ToListAsync();
            var counted = await _context.CashFlowPayments.Where(x => ids.Contains(x.id_cash_flow)).ToListAsync();
            var branch = await _context.Branch.IgnoreQueryFilters().FirstOrDefaultAsync(x => x.id_branch == model.id_branch);
            var sheet = new PdfSheet().Line($"Corte de caja {branch?.name}", true).Line($"Del {model.date_ini:dd/MM/yyyy} al {model.date_end:dd/MM/yyyy}").Line("")
                .Line("Forma de pago: cobrado / contado / diferencia", true);
            // The union gives each pay method once, in id order, whether it was charged or
            // counted, so a method that was only counted shows zero charged.
            foreach (var id in paid.Select(x => x.id_pay_method).Union(counted.Select(x => x.id_pay_method)).Order())
            {
                // The difference is counted minus charged; for example, 500 charged and 480
                // counted prints -20.00.
                decimal a = paid.Where(x => x.id_pay_method == id).Sum(x => x.amount), b = counted.Where(x => x.id_pay_method == id).Sum(x => x.amount);
                sheet.Line($"{await Name(id)}: ${a:N2} / ${b:N2} / ${b - a:N2}");
            }
            sheet.Line($"Total cobrado: ${paid.Sum(x => x.amount):N2}", true).Line("").Line("Movimientos", true);
            flows.ForEach(x => sheet.Line($"{x.created_at:dd/MM/yyyy HH:mm} {(x.is_closing ? "Cierre" : "Apertura")} ${x.amount:N2} {x.comment}"));
            // Global movements of the branch are listed over the same range but stay out of the
            // pay-method totals.
            foreach (var x in await _context.GlobalCashFlow.Where(x => x.id_branch == model.id_branch && x.created_at >= model.date_ini && x.created_at < end).ToListAsync())
                sheet.Line($"{x.created_at:dd/MM/yyyy HH:mm} Global ${x.amount:N2} {x.comment}");
            return Path.GetFileNameWithoutExtension(sheet.Save("Temp", $"closing-{model.id_branch}-{Guid.NewGuid():N}.pdf"));
        }
    }
}
