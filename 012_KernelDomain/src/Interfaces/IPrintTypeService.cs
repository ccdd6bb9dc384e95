namespace Kernel.Domain.Interfaces
{
    public interface IPrintTypeService
    {
    }
}
