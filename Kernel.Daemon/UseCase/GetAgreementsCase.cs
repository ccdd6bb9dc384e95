/*
 * Rolls active agreements over into new billing periods once the current period has lasted longer
 * than the agreement's payment periodicity. For each overdue agreement, Execute first reprices the
 * period's discount transactions for each agreement test. It picks a percentage tier from the
 * count of undiscounted transactions and writes the result to both the discount transaction and
 * its WorkOrderDiscount. It then opens a fresh period and closes the old one, either carrying the
 * balance forward or flagging the old period for payment. All reads and writes go through one
 * DbContextKernel, with tracked entities persisted by repeated SaveChangesAsync calls.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Kernel.Daemon.UseCase
{
    public class GetAgreementsCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetAgreementsCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        /// <summary>
        /// Agreements are processed one after another, and each overdue agreement is saved before
        /// the next is handled, so a failure part-way leaves earlier agreements already rolled
        /// over.
        /// </summary>
        public async Task Execute()
        {
            // FinancingMethods is loaded here because its name later decides how the closed period
            // is settled.
            var convenios = await _context.Agreements.Include(x => x.FinancingMethods).Where(x => x.status == true).ToListAsync();

            foreach (var conv in convenios)
            {
                //get last period
                var periodo = await _context.AgreementPeriod.OrderByDescending(x => x.id_agreement_period).FirstOrDefaultAsync(x => x.id_agreement == conv.id_agreement);

                // A null periodicity counts as zero days, so the period expires as soon as its
                // start date is before today.
                int? days = conv.payment_periodicity;

                // Only dates are compared: a period starting on the 1st with a 30-day periodicity
                // gives the 31st, so the rollover runs from the 32nd onward.
                if (periodo.from.Date.AddDays(days.GetValueOrDefault()) < DateTime.Now.Date)
                { 

                    //obtiene los perfiles de examenes del convenio
                    var convenioExamProfiles = await _context.AgreementTests.Where(x => x.id_agreement == conv.id_agreement).ToListAsync();

                    // Each agreement test targets either an exam or a profile; the two branches
                    // below differ mainly in which work order link they match on.
                    foreach (var examProfile in convenioExamProfiles)
                    {
                        //get ranges for percentages
                        var rangos_porcentajes = await _context.AgreementTestRange.OrderByDescending(x => x.id_agreement_test_ranges).Where(x => x.id_agreement_test == examProfile.id_agreement_test).ToListAsync();

                        if (examProfile.id_exam != null)
                        {
                            var porcentaje_aplicable = (decimal)0;

                            //agarra los examenes que tenga el convenio no importa el perfil gracias a la validacion de exam      
                            var transacciones = await _context.AgreementTransaction.Include(x => x.WorkOrderExam).Where(x => x.WorkOrderExam.id_exam == examProfile.id_exam
                            && x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.id_work_order_discount == null).ToListAsync();

                            // The tier comes from how many undiscounted transactions of this
                            // period match the exam, not from their amounts.
                            AgreementTestRange matched_range = new AgreementTestRange();
                            foreach (var range in rangos_porcentajes)
                            {
                                // The first range in descending id order that meets any clause
                                // wins. With min 5 and max 10, counts 5, 7 and 10 match through
                                // the first two clauses, and a count of 12 matches through the
                                // third. If nothing matches, the percentage is whatever a newly
                                // constructed AgreementTestRange holds.
                                if ((transacciones.Count > range.min && transacciones.Count <= range.max) || (transacciones.Count >= range.min && transacciones.Count < range.max) || (transacciones.Count > range.max))
                                {
                                    matched_range = range;                                   
                                    
                                    break;
                                }
                            }
                            porcentaje_aplicable = matched_range.percentage;

                            foreach (var trans in transacciones)
                            {
                                // The discount transaction sits on the same work order, exam,
                                // agreement and period, with its discount link set; charges that
                                // have none are left unchanged.
                                var descuento_transaccion = await _context.AgreementTransaction.FirstOrDefaultAsync(x => x.id_work_order == trans.id_work_order && x.id_work_order_discount != null
                                && x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.WorkOrderExam.id_exam == examProfile.id_exam);

                                if (descuento_transaccion != null)
                                {
                                    // Example: a charge of 200 with a 15 percent tier gives 200 *
                                    // -1 * 0.15 = -30, so discounts are stored as negative
                                    // amounts.
                                    descuento_transaccion.amount = trans.amount * -1 * (porcentaje_aplicable / 100);

                                    // The WorkOrderDiscount is found through the discount
                                    // transaction's work order exam and receives the same negative
                                    // amount, plus the percentage as a float.
                                    var descuento = await _context.WorkOrderDiscount.FirstOrDefaultAsync(x => x.id_work_order_exam == descuento_transaccion.id_work_order_exam);
                                    descuento.amount = trans.amount * -1 * (porcentaje_aplicable / 100);
                                    descuento.percentage = (float)porcentaje_aplicable;
                                }
                                             
                                await _context.SaveChangesAsync();
                            }
                        }
                        else
                        {
                            var porcentaje_aplicable = (decimal)0;
                            // Same steps as the exam branch, matching transactions through their
                            // work order profile.
                            var transacciones = await _context.AgreementTransaction.Include(x => x.WorkOrderProfile).Where(x => x.WorkOrderProfile.id_profile == examProfile.id_profile
                            && x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.id_work_order_discount == null).ToListAsync();

                            AgreementTestRange matched_range = new AgreementTestRange();
                            foreach (var range in rangos_porcentajes)
                            {
                                if ((transacciones.Count > range.min && transacciones.Count <= range.max) || (transacciones.Count >= range.min && transacciones.Count < range.max) || (transacciones.Count > range.max))
                                {
                                    matched_range = range;
                                   
                                    break;
                                }
                            }
                            porcentaje_aplicable = matched_range.percentage;

                            foreach (var trans in transacciones)
                            {
                                var descuento_transaccion = await _context.AgreementTransaction.FirstOrDefaultAsync(x => x.id_work_order == trans.id_work_order && x.id_work_order_discount != null
                                && x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.WorkOrderProfile.id_profile == examProfile.id_profile);

                                if (descuento_transaccion != null)
                                {
                                    descuento_transaccion.amount = trans.amount * -1 * (porcentaje_aplicable / 100);

                                    // Here the WorkOrderDiscount is found through the work order
                                    // profile link instead of the exam link.
                                    var descuento = await _context.WorkOrderDiscount.FirstOrDefaultAsync(x => x.id_work_order_profile == descuento_transaccion.id_work_order_profiles);
                                    descuento.amount = trans.amount * -1 * (porcentaje_aplicable / 100);
                                    descuento.percentage = (float)porcentaje_aplicable;
                                }

                                

                                await _context.SaveChangesAsync();
                            }
                        }
                    }

                    // The new period starts now and stays open-ended until a later run closes it.
                    AgreementPeriod new_period = new AgreementPeriod();
                    new_period.id_agreement = conv.id_agreement;
                    new_period.from = DateTime.Now;
                    new_period.to = null;

                    _context.AgreementPeriod.Add(new_period);
                    // Saving here lets the database assign the new period's key, which the
                    // carry-over transaction below needs.
                    await _context.SaveChangesAsync();

                    decimal sum_abono = 0;
                    decimal sum_cargo = 0;

                    // A "SALDO" financing method carries the balance into the new period; any
                    // other name marks the old period as awaiting payment.
                    if(conv.FinancingMethods.name == "SALDO")
                    {
                        periodo.to = DateTime.Now;
                        periodo.payment_required = null;
                        periodo.payment_at = null;

                        //Sumar cargos y abonos de este periodo
                        sum_abono = _context.AgreementTransaction.Where(x => x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.is_period_transaction == false).Sum(x => x.amount);
                        // Both sums cover only the old period: unflagged transactions form
                        // sum_abono, and those flagged as period transactions form sum_cargo.
                        sum_cargo = _context.AgreementTransaction.Where(x => x.id_agreement == conv.id_agreement && x.id_agreement_period == periodo.id_agreement_period && x.is_period_transaction == true).Sum(x => x.amount);

                        AgreementTransaction new_transaction = new AgreementTransaction();

                        decimal periodoOPSALDO = sum_abono * -1;
                        decimal saldoOAbono = sum_cargo;

                        new_transaction.id_agreement = conv.id_agreement;
                        new_transaction.id_agreement_period = new_period.id_agreement_period;
                        new_transaction.id_work_order = null;
                        new_transaction.id_work_order_profiles = null;
                        new_transaction.id_work_order_exam = null;
                        new_transaction.id_work_order_discount = null;
                        new_transaction.is_period_transaction = true;
                        // This equals sum_cargo + sum_abono: with sum_cargo 500 and sum_abono
                        // -300, periodoOPSALDO is 300 and 500 - 300 = 200 is carried into the new
                        // period.
                        new_transaction.amount = (saldoOAbono - periodoOPSALDO);

                        _context.AgreementTransaction.Add(new_transaction);
                        await _context.SaveChangesAsync();

                    }
                    else
                    {
                        // With no carry-over, the closed period keeps its balance and is flagged
                        // as requiring payment, with no payment date yet.
                        periodo.to = DateTime.Now;
                        periodo.payment_required = true;
                        periodo.payment_at = null;
                    }

                    // Persists the closing of the old period, which is tracked because it was
                    // loaded through this same context.
                    await _context.SaveChangesAsync();

                }

            }

        }
    }
}
