namespace Kernel.Domain.Interfaces
{
    public interface IAppCodeMethodService
    {
    }
}
