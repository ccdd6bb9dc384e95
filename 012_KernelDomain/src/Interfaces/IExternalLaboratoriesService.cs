namespace Kernel.Domain.Interfaces
{
    public interface IExternalLaboratoriesService
    {
    }
}
