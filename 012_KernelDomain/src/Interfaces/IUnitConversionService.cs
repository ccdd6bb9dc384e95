namespace Kernel.Domain.Interfaces
{
    public interface IUnitConversionService
    {
    }
}
