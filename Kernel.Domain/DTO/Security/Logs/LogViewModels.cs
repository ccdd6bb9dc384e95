/*
 * Request log rows and their filter. Each row records the optional user, HTTP method, path, body,
 * status code and time. The filter's members mirror those columns and add a from/to range on the
 * time.
 */
namespace Kernel.Domain.DTO.Security.Logs;

public class LogViewModel
{
    public int id_log { get; set; }
    public int? id_user { get; set; }
    public string method { get; set; }
    public string path { get; set; }
    public string body { get; set; }
    public int status_code { get; set; }
    public DateTime created_at { get; set; }
}

/// <summary>
/// Query-string filter of the request log; empty members don't filter.
/// </summary>
public class LogFilter
{
    public int? id_user { get; set; }
    public string method { get; set; }
    public string path { get; set; }
    public int? status_code { get; set; }
    public DateTime? from { get; set; }
    public DateTime? to { get; set; }
}
