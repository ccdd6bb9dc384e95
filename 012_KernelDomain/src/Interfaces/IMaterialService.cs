namespace Kernel.Domain.Interfaces
{
    public interface IMaterialService
    {
    }
}
