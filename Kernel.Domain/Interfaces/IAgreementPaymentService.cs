/*
 * Agreement payments: create, delete by id, and list one period's payments by agreement and period
 * number. It also lists a company's agreements.
 */
using Kernel.Domain.DTO.Configuration.AgreementPayment;

namespace Kernel.Domain.Interfaces
{
    public interface IAgreementPaymentService
    {
        Task Create(CreateAgreementPaymentViewModel model);
        Task<List<ListAgreementPayment>> List(int id_agreement, int number_period);
        Task Delete(int id_agreement_payment);
        Task<List<ListAgreementByClient>> ListAgreements(int id_company);
    }
}
