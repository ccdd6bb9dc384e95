/*
 * Read shape of a use_cfdi catalog entry: its id, code and name.
 */
namespace Kernel.Domain.DTO.Configuration.UseCfdi;

public class UseCfdiViewModel
{
    public int id_use_cfdi { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}
