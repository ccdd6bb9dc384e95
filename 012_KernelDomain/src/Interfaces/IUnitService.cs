namespace Kernel.Domain.Interfaces
{
    public interface IUnitService
    {
    }
}
