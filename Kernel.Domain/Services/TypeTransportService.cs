/*
 * Transport type catalogue built on the shared catalogue operations, plus a lookup of the
 * preparations linked to one type.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.TypeTransports;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class TypeTransportService : CatalogueService<TypeTransport>, ITypeTransportService
{
    public TypeTransportService(DbContextKernel context) : base(context)
    {
    }

    /// <summary>
    /// Create returns the added row copied into a view model for the caller.
    /// </summary>
    public async Task<TypeTransportViewModel> Create(CreateViewModel model) => (await Add(model)).Copy<TypeTransportViewModel>();

    public Task Update(UpdateViewModel model) => Change(model.id_type_transport, model);

    public Task<List<TypeTransportViewModel>> List() => All<TypeTransportViewModel>();

    public Task Delete(int id_type_transport) => Remove(id_type_transport);

    /// <summary>
    /// The filter runs in the database; a type id with no preparations, or one that does not exist,
    /// gives an empty list and no error.
    /// </summary>
    public Task<List<PreparationsTypeTransportViewModel>> GetPreparations(int id_type_transport) => _context.PreparationTypeTransport
        .Where(x => x.id_type_transport == id_type_transport)
        .Select(x => new PreparationsTypeTransportViewModel { id_preparation_type_transport = x.id_preparation_type_transport, name = x.name })
        .ToListAsync();
}
