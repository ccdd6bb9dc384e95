namespace Kernel.Domain.Interfaces
{
    public interface IMunicipalityService
    {
    }
}
