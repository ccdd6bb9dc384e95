using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Sellers;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class SellerService(DbContextKernel context) : ISellerService
{
    public async Task<List<SellerViewModel>> List() => (await context.Seller.ToListAsync()).Select(x => x.Copy<SellerViewModel>()).ToList();

    public async Task Create(CreateViewModel model)
    {
        context.Seller.Add(model.Copy(new Seller()));
        await context.SaveChangesAsync();
    }

    public async Task Update(UpdateViewModel model)
    {
        model.Copy(await Find(model.id_seller));
        await context.SaveChangesAsync();
    }

    public async Task Delete(int id_seller)
    {
        (await Find(id_seller)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Seller> Find(int id) => await context.Seller.FirstOrDefaultAsync(x => x.id_seller == id) ?? throw new KernelNotFoundException("Seller not found");
}
