/*
 * Reads the caller's user id from the name-identifier claim, returning 0 when the claim is absent
 * or not an integer, since TryParse then sets id_user to 0.
 */
using System.Security.Claims;
using Kernel.Domain.Utilities;

namespace Kernel.Domain.Utilities
{
    public static class ITokenUtility
    {
        public static int ObtenerUsuario(ClaimsPrincipal User)
        {
            int id_user = 0;

            Int32.TryParse(User.Claims.Where(u => u.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier").Select(u => u.Value).FirstOrDefault(), out id_user);

            return id_user;
        }
    }
}
