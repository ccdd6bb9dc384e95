/*
 * ISpecialtyService is an empty marker with no members to implement.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ISpecialtyService
    {
    }
}
