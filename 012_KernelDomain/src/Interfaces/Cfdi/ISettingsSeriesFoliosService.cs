namespace Kernel.Domain.Interfaces.Cfdi
{
    public interface ISettingsSeriesFoliosService
    {
    }
}
