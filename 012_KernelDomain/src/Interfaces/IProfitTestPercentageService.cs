namespace Kernel.Domain.Interfaces
{
    public interface IProfitTestPercentageService
    {
    }
}
