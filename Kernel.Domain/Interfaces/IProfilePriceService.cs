/*
 * IProfilePriceService declares no members, so implementers owe nothing.
 */
namespace Kernel.Domain.Interfaces
{
    public interface IProfilePriceService
    {
    }
}
