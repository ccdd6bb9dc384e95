namespace Kernel.Domain.Interfaces
{
    public interface ICompanyService
    {
    }
}
