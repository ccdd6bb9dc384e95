namespace Kernel.Domain.Interfaces
{
    public interface IMachineModelService
    {
    }
}
