/*
 * Entity holding only its id_cfdi property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class Cfdi
{
    public int id_cfdi { get; set; }
}
