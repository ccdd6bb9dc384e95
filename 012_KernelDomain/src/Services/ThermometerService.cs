using Kernel.Domain.Interfaces.Micro;

namespace Kernel.Domain.Services
{
    public class ThermometerService : IThermometerService
    {
    }
}
