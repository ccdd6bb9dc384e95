/*
 * Declares ISpecimenService as an interface with an empty body.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ISpecimenService
    {
    }
}
