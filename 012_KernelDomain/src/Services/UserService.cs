using Kernel.Domain.Interfaces;

namespace Kernel.Domain.Services
{
    public class UserService : IUserService
    {
    }
}
