namespace Kernel.Domain.Interfaces
{
    public interface IProfitPercentageService
    {
    }
}
