/*
 * Declares ITimeService with an empty body and no members.
 */
namespace Kernel.Domain.Interfaces
{
    public interface ITimeService
    {
    }
}
