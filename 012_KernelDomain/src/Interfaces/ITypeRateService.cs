namespace Kernel.Domain.Interfaces
{
    public interface ITypeRateService
    {
    }
}
