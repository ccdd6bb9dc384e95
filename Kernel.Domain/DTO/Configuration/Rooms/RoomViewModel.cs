/*
 * A room as an id and a name.
 */
namespace Kernel.Domain.DTO.Configuration.Rooms;

public class RoomViewModel
{
    public int id_room { get; set; }
    public string name { get; set; }
}
