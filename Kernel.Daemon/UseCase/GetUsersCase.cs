/*
 * Copies Helen's user list into the local Users set. Each fetched user is matched by
 * id_helen_users. A new one is added as received, while a matched row only takes username, name
 * and email, so its other columns keep their local values. One SaveChangesAsync after the loop
 * writes all changes.
 */
using Kernel.Data;
using Kernel.Entities.Security;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetUsersCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetUsersCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var user in await OutsideSystem.List<User>(_config, "Helen", "users"))
            {
                var usuario = await _context.Users.FirstOrDefaultAsync(x => x.id_helen_users == user.id_helen_users);
                if (usuario == null)
                {
                    _context.Users.Add(user);
                    continue;
                }
                usuario.username = user.username;
                usuario.name = user.name;
                usuario.email = user.email;
            }
            await _context.SaveChangesAsync();
        }
    }
}
