/*
 * HTTP request log row with an optional user, the method, path, body, status code and creation
 * time.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Security;

public class Log
{
    [Key] public int id_log { get; set; }
    public int? id_user { get; set; }
    public string method { get; set; }
    public string path { get; set; }
    public string body { get; set; }
    public int status_code { get; set; }
    public DateTime created_at { get; set; }
}
