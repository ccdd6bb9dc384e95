/*
 * ISubSectionService declares nothing, so any class satisfies it.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ISubSectionService
    {
    }
}
