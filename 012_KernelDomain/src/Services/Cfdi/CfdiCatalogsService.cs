using Kernel.Domain.Interfaces.Cfdi;

namespace Kernel.Domain.Services.Cfdi
{
    public class CfdiCatalogsService : ICfdiCatalogsService
    {
    }
}
