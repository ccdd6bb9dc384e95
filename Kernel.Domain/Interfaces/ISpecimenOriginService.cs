/*
 * Declares ISpecimenOriginService without members, so it demands nothing.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ISpecimenOriginService
    {
    }
}
