namespace Kernel.Domain.Interfaces
{
    public interface IReportsService
    {
    }
}
