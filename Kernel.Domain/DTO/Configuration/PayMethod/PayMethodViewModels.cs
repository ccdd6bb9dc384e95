/*
 * Payment method shapes. The two flags are independent: one governs whether the method is shown on
 * work orders, the other whether it is shown on invoices.
 */
namespace Kernel.Domain.DTO.Configuration.PayMethod;

public class CreateViewModel
{
    public string name { get; set; }
    public bool visibility_work_order { get; set; }
    public bool visibility_invoice { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_pay_method { get; set; }
}

public class PayMethodViewModel : UpdateViewModel { }
