/*
 * Reads the caller's user id from the first NameIdentifier claim; a missing or non-integer claim
 * yields 0.
 */
using System.Linq;
using System.Security.Claims;

namespace Kernel.API.Auxiliars
{
    public class Token
    {
        public static int GetIdUser(ClaimsPrincipal User)
        {
            var response = 0;
            int.TryParse(User.Claims.Where(u => u.Type == ClaimTypes.NameIdentifier).Select(u => u.Value).FirstOrDefault(), out response);
            return response;
        }
    }
}
