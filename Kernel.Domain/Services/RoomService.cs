/*
 * Keeps the room catalogue by forwarding create, update, list and delete to CatalogueService, with
 * id_room as the key for updates and removals.
 */
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Rooms;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Services;

public class RoomService : CatalogueService<Room>, IRoomService
{
    public RoomService(DbContextKernel context) : base(context)
    {
    }

    public Task Create(RoomViewModel model) => Add(model);

    public Task Update(RoomViewModel model) => Change(model.id_room, model);

    public Task<List<RoomViewModel>> List() => All<RoomViewModel>();

    public Task Delete(int id_room) => Remove(id_room);
}
