/*
 * Implements IProfilePriceService with no members of its own.
 */
using Kernel.Domain.Interfaces;

namespace Kernel.Domain.Services
{
    public class ProfilePricesService : IProfilePriceService
    {
    }
}
