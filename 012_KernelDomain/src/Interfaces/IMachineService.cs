namespace Kernel.Domain.Interfaces
{
    public interface IMachineService
    {
    }
}
