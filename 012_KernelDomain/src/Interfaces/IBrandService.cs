namespace Kernel.Domain.Interfaces
{
    public interface IBrandService
    {
    }
}
