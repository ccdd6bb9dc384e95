/*
 * ISpecimenProvenanceService has no members, so implementing it needs no code.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ISpecimenProvenanceService
    {
    }
}
