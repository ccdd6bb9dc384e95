using Kernel.Domain.Interfaces.Micro;

namespace Kernel.Domain.Services.Micro
{
    public class AntibioticService : IAntibioticService
    {
    }
}
