namespace Kernel.Domain.Interfaces
{
    public interface ILoincService
    {
    }
}
