namespace Kernel.Domain.Interfaces
{
    public interface IRackService
    {
    }
}
