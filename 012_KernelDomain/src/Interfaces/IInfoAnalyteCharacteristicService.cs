namespace Kernel.Domain.Interfaces
{
    public interface IInfoAnalyteCharacteristicService
    {
    }
}
