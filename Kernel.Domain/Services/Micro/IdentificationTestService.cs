/*
 * Read-only catalogue of identification tests: the only operation lists every row as
 * IdentificationTestModel through the CatalogueService base.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Micro.IdentificationTests;
using Kernel.Domain.Interfaces.Micro;
using Kernel.Entities.Configuration.Micro;

namespace Kernel.Domain.Services.Micro;

public class IdentificationTestService : CatalogueService<IdentificationTest>, IIdentificationTestService
{
    public IdentificationTestService(DbContextKernel context) : base(context)
    {
    }

    public Task<List<IdentificationTestModel>> List() => All<IdentificationTestModel>();
}
