/*
 * Declares only its id_cfdi_concept property and no other fields.
 */
namespace Kernel.Entities.Configuration;

public class CfdiConcepts
{
    public int id_cfdi_concept { get; set; }
}
