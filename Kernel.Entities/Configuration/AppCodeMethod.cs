/*
 * Link row joining an AppCode to a method, with an is_active flag.
 */
namespace Kernel.Entities.Configuration;

public class AppCodeMethod
{
    public int id_app_code_method { get; set; }
    public int id_app_code { get; set; }
    public int id_method { get; set; }
    public bool is_active { get; set; }
}
