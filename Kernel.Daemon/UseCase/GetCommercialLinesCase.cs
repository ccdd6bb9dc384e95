/*
 * Copies the Dalvetix commercial line catalogue into the local CommercialLine table, reading the
 * Dalvetix section's Url and Token through OutsideSystem.List. Each line is matched by
 * id_dalvetix_commercial_line. Unmatched lines are added, matched rows get the new name, and a
 * single SaveChangesAsync stores every change.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetCommercialLinesCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetCommercialLinesCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var line in await OutsideSystem.List<CommercialLine>(_config, "Dalvetix", "commercial_lines"))
            {
                var linea = await _context.CommercialLine.FirstOrDefaultAsync(x => x.id_dalvetix_commercial_line == line.id_dalvetix_commercial_line);
                if (linea == null)
                    _context.CommercialLine.Add(line);
                else
                    linea.name = line.name;
            }
            await _context.SaveChangesAsync();
        }
    }
}
