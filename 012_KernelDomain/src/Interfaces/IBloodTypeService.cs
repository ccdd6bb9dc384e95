namespace Kernel.Domain.Interfaces
{
    public interface IBloodTypeService
    {
    }
}
