/*
 * Handles payments against one period of an agreement, found by its 1-based number through the
 * Balances extension in AgreementService.cs, which also gives what the period still owes. Create
 * validates the amount, then adds the payment and may stamp the period paid, all in a single save.
 * Delete clears that stamp and then removes the payment through the CatalogueService base.
 * ListAgreements summarises a company's period balances per agreement.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.AgreementPayment;
using Kernel.Domain.Entities;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Payments on an agreement period (numbered from 1). A payment may not exceed what the period owes; the payment that
    /// settles a closed period marks it paid, and deleting one of its payments marks it unpaid again.
    /// </summary>
    public class AgreementPaymentService : CatalogueService<AgreementPayment>, IAgreementPaymentService
    {
        public AgreementPaymentService(DbContextKernel context) : base(context)
        {
        }

        private async Task<AgreementBalance> Period(int id_agreement, int number_period) =>
            (await _context.Balances(a => a.id_agreement == id_agreement)).FirstOrDefault(b => b.number_period == number_period) ?? throw new KernelNotFoundException("Period not found");

        public async Task Create(CreateAgreementPaymentViewModel model)
        {
            var balance = await Period(model.id_agreement, model.number_period);
            // balance is charges less payments: with 1000 charged and 400 paid it is 600, so 600
            // passes while 0 and 601 are refused.
            if (model.amount <= 0 || model.amount > balance.balance) throw new KernelConflictException($"The payment must be above 0 and at most {balance.balance}");
            _context.Add(new AgreementPayment
            {
                id_agreement = model.id_agreement, id_agreement_period = balance.id_agreement_period, amount = model.amount, reference = model.reference, id_user = model.id_user, created_at = DateTime.Now
            });
            var period = await _context.AgreementPeriod.FindAsync(balance.id_agreement_period);
            // A partial payment leaves the period unstamped until a later payment equals what
            // remains, e.g. 300 of 600, then 300 of the remaining 300.
            if (period.payment_required == true && model.amount == balance.balance) period.payment_at = DateTime.Now;
            await _context.SaveChangesAsync();
        }

        public async Task<List<ListAgreementPayment>> List(int id_agreement, int number_period)
        {
            var period = await Period(id_agreement, number_period);
            return await All<ListAgreementPayment>(p => p.id_agreement_period == period.id_agreement_period);
        }

        public async Task Delete(int id_agreement_payment)
        {
            // The payment is loaded only to reach its period; the stamp is cleared whichever
            // payment is removed.
            var period = await _context.AgreementPeriod.FindAsync((await Find(id_agreement_payment)).id_agreement_period);
            period.payment_at = null;
            await Remove(id_agreement_payment);
        }

        /// <summary>The company's agreements with what they owe and their unpaid closed periods.</summary>
        public async Task<List<ListAgreementByClient>> ListAgreements(int id_company)
        {
            var periods = await _context.Balances(a => a.id_company == id_company);
            return periods.GroupBy(b => b.id_agreement).Select(g => new ListAgreementByClient
            {
                id_agreement = g.Key, code = g.First().code, status = _context.Agreements.Find(g.Key).status,
                pending_periods = g.Where(b => b.payment_required == true && b.payment_at == null).ToList(),
                balance = g.Where(b => b.to == null || b.payment_required == true && b.payment_at == null).Sum(b => b.balance)
            }).ToList();
        }
    }
}
