namespace Kernel.Domain.Interfaces
{
    public interface IPatientService
    {
    }
}
