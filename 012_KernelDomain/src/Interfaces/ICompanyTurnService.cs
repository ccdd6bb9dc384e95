namespace Kernel.Domain.Interfaces
{
    public interface ICompanyTurnService
    {
    }
}
