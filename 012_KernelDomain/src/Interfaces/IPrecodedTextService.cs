namespace Kernel.Domain.Interfaces
{
    public interface IPrecodedTextService
    {
    }
}
