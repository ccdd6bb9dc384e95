namespace Kernel.Domain.Interfaces
{
    public interface ISassService
    {
    }
}
