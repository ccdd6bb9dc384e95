namespace Kernel.Domain.Interfaces
{
    public interface IRolesService
    {
    }
}
