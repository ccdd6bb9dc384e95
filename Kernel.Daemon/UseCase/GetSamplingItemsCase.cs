/*
 * Copies Helen's sampling item catalogue into the local SamplingItem table. Each fetched item is
 * matched by id_helen_sampling_item. Unmatched items are added whole and matched rows only take
 * the new name. The single SaveChangesAsync after the loop stores every change at once.
 */
using Kernel.Data;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace Kernel.Daemon.UseCase
{
    public class GetSamplingItemsCase
    {
        private DbContextKernel _context;
        private IConfiguration _config;

        public GetSamplingItemsCase(DbContextKernel context, IConfiguration config)
        {
            _context = context;
            _config = config;
        }

        public async Task Execute()
        {
            foreach (var item in await OutsideSystem.List<SamplingItem>(_config, "Helen", "sampling_items"))
            {
                var insumo = await _context.SamplingItem.FirstOrDefaultAsync(x => x.id_helen_sampling_item == item.id_helen_sampling_item);
                if (insumo == null)
                    _context.SamplingItem.Add(item);
                else
                    insumo.name = item.name;
            }
            await _context.SaveChangesAsync();
        }
    }
}
