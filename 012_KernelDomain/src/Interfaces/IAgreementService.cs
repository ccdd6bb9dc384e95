namespace Kernel.Domain.Interfaces
{
    public interface IAgreementService
    {
    }
}
