namespace Kernel.Domain.Interfaces
{
    public interface IProcessService
    {
    }
}
