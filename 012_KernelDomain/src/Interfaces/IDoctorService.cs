namespace Kernel.Domain.Interfaces
{
    public interface IDoctorService
    {
    }
}
