namespace Kernel.Domain.Interfaces
{
    public interface ITypePrecodedTextService
    {
    }
}
