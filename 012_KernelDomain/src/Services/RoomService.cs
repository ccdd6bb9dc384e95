using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Rooms;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services;

public class RoomService(DbContextKernel context) : IRoomService
{
    public async Task Create(RoomViewModel model)
    {
        var row = model.Copy(new Room());
        context.Room.Add(row);
        await context.SaveChangesAsync();
    }

    public async Task Update(RoomViewModel model)
    {
        model.Copy(await Find(model.id_room));
        await context.SaveChangesAsync();
    }

    public async Task<List<RoomViewModel>> List() => (await context.Room.ToListAsync()).Select(x => x.Copy<RoomViewModel>()).ToList();

    public async Task Delete(int id_room)
    {
        (await Find(id_room)).deleted_at = DateTime.Now;
        await context.SaveChangesAsync();
    }

    private async Task<Room> Find(int id) => await context.Room.FirstOrDefaultAsync(x => x.id_room == id) ?? throw new KernelNotFoundException("Room not found");
}
