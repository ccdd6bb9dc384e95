namespace Kernel.Domain.Interfaces
{
    public interface IPrintResultService
    {
    }
}
