/*
 * Copies Helen's machine model catalogue into the local MachineModel table. Each fetched model is
 * matched by id_helen_machine_model. An unmatched one is inserted as received, and a matched row
 * gets the new brand and model. Lookups run one query per item, and one SaveChangesAsync writes
 * all inserts and updates.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetMachinesCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetMachinesCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var model in await OutsideSystem.List<MachineModel>(_config, "Helen", "machine_models"))
            {
                var modelo = await _context.MachineModel.FirstOrDefaultAsync(x => x.id_helen_machine_model == model.id_helen_machine_model);
                if (modelo == null)
                {
                    _context.MachineModel.Add(model);
                    continue;
                }
                modelo.brand = model.brand;
                modelo.model = model.model;
            }
            await _context.SaveChangesAsync();
        }
    }
}
