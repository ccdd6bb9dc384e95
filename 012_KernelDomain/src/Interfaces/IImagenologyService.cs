namespace Kernel.Domain.Interfaces
{
    public interface IImagenologyService
    {
    }
}
