namespace Kernel.Domain.Interfaces
{
    public interface IExternalLaboratoryTestsService
    {
    }
}
