namespace Kernel.Domain.Interfaces
{
    public interface IProfileService
    {
    }
}
