/*
 * Method catalog row; AppCodeMethod and ExamMethod refer to it by id_method.
 */
namespace Kernel.Entities.Configuration;

public class Method
{
    public int id_method { get; set; }
    public string name { get; set; }
}
