namespace Kernel.Domain.Interfaces
{
    public interface IAreaService
    {
    }
}
