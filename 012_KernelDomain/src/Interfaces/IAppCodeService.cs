namespace Kernel.Domain.Interfaces
{
    public interface IAppCodeService
    {
    }
}
