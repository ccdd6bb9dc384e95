namespace Kernel.Domain.Interfaces
{
    public interface IDownloadMetadataService
    {
    }
}
