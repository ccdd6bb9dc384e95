namespace Kernel.Domain.Interfaces
{
    public interface IAgreementPaymentService
    {
    }
}
