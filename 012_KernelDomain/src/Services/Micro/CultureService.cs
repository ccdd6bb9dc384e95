using Kernel.Domain.Interfaces.Micro;

namespace Kernel.Domain.Services.Micro
{
    public class CultureService : ICultureService
    {
    }
}
