/*
 * Copies Helen's transport catalogue into the local Transport table. OutsideSystem.List returns
 * the whole list before the loop starts. Each item is then matched by id_helen_transport and is
 * added when missing or renamed when found. SaveChangesAsync writes the batch once the loop ends.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetTransportsCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetTransportsCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var transport in await OutsideSystem.List<Transport>(_config, "Helen", "transports"))
            {
                var transporte = await _context.Transport.FirstOrDefaultAsync(x => x.id_helen_transport == transport.id_helen_transport);
                if (transporte == null)
                    _context.Transport.Add(transport);
                else
                    transporte.name = transport.name;
            }
            await _context.SaveChangesAsync();
        }
    }
}
