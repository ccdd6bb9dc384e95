namespace Kernel.Domain.Interfaces.Cfdi
{
    public interface ICfdiCatalogsService
    {
    }
}
