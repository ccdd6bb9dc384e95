/*
 * Link row pairing an exam with a transport id; it declares no id of its own.
 */
namespace Kernel.Entities.Configuration;

public class ExamTransport
{
    public int id_exam { get; set; }
    public int id_transport { get; set; }
}
