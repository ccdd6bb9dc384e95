/*
 * Named room with a deletion time, keyed by id_room.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class Room
{
    [Key] public int id_room { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}
