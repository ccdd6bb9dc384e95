/*
 * Metadata download. The connection call returns an untyped object, and the paged listing and the
 * indicators both take the same SearchMetadataViewModel.
 */
using Kernel.Domain.DTO.Configuration.Metadata;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Interfaces
{
    public interface IDownloadMetadataService
    {
        Task<object> Conexion(MetadataViewModel model);
        Task<PageResult<ListMetadataViewModel>> List(SearchMetadataViewModel model, IPaginationUtility pagination);
        Task<IndicatorsViewModel> GetIndicators(SearchMetadataViewModel model);
    }
}
