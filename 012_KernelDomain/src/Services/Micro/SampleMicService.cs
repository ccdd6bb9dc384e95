using Kernel.Domain.Interfaces.Micro;

namespace Kernel.Domain.Services.Micro
{
    public class SampleMicService : ISampleMicService
    {
    }
}
