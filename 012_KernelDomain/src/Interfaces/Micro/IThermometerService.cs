namespace Kernel.Domain.Interfaces.Micro
{
    public interface IThermometerService
    {
    }
}
