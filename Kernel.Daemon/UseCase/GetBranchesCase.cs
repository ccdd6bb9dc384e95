/*
 * Copies Helen's branch catalogue into the local Branch table. Execute fetches the list through
 * OutsideSystem.List, matches each item to a stored row by id_helen_branch, inserts unmatched
 * items and refreshes matched rows. One SaveChangesAsync at the end writes all of it.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetBranchesCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetBranchesCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var branch in await OutsideSystem.List<Branch>(_config, "Helen", "branches"))
            {
                var sucursal = await _context.Branch.FirstOrDefaultAsync(x => x.id_helen_branch == branch.id_helen_branch);
                if (sucursal == null)
                {
                    _context.Branch.Add(branch);
                    continue;
                }
                // Only these five columns are refreshed; a matched row keeps its own values in
                // every other column.
                sucursal.name = branch.name;
                sucursal.code = branch.code;
                sucursal.address = branch.address;
                sucursal.number_phone = branch.number_phone;
                sucursal.email = branch.email;
            }
            await _context.SaveChangesAsync();
        }
    }
}
