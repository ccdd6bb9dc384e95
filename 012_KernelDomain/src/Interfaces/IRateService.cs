namespace Kernel.Domain.Interfaces
{
    public interface IRateService
    {
    }
}
