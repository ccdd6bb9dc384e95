/*
 * Return reason shapes. Four independent flags mark the contexts a reason belongs to, so one
 * reason can apply to several at once.
 */
namespace Kernel.Domain.DTO.Configuration.ReturnReasons;

public class CreateViewModel
{
    public string name { get; set; }
    public bool is_sample { get; set; }
    public bool is_work_order { get; set; }
    public bool is_tracking { get; set; }
    public bool is_send { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_return_reason { get; set; }
}

public class ReturnReasonViewModel : UpdateViewModel { }
