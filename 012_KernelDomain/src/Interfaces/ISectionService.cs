namespace Kernel.Domain.Interfaces
{
    public interface ISectionService
    {
    }
}
