namespace Kernel.Domain.Interfaces
{
    public interface IAdditionalService
    {
    }
}
