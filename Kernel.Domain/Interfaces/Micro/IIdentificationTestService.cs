/*
 * Declares one asynchronous read that lists the identification test entries.
 */
using Kernel.Domain.DTO.Configuration.Micro.IdentificationTests;

namespace Kernel.Domain.Interfaces.Micro
{
    public interface IIdentificationTestService
    {
        Task<List<IdentificationTestModel>> List();
    }
}
