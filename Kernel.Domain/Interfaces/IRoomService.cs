/*
 * Rooms, with RoomViewModel used for create, update and list.
 */
using Kernel.Domain.DTO.Configuration.Rooms;

namespace Kernel.Domain.Interfaces;

public interface IRoomService
{
    Task Create(RoomViewModel model);
    Task Update(RoomViewModel model);
    Task<List<RoomViewModel>> List();
    Task Delete(int id_room);
}
