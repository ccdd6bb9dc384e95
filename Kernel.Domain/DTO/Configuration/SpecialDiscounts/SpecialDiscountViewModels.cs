/*
 * Special discount shapes: a percentage with a reason, an optional expiry and a user, read back
 * with a code, an authorizing user and a work order. GetInformationModel selects by user and
 * optionally by applied. ValidateCodeViewModel answers a code check with is_valid and a message,
 * and SpecialDiscountWOViewModel ties a code to a work order.
 */
namespace Kernel.Domain.DTO.Configuration.SpecialDiscounts;

public class CreateViewModel
{
    public decimal percentage { get; set; }
    public string reason { get; set; }
    /// <summary>
    /// valid_until is nullable, so a discount can be created with no expiry date.
    /// </summary>
    public DateTime? valid_until { get; set; }
    public int id_user { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_special_discount { get; set; }
}

public class ListSpecialDiscountViewModel : UpdateViewModel
{
    public string code { get; set; }
    public int? id_user_authorized { get; set; }
    public int? id_work_order { get; set; }
}

public class GetInformationModel
{
    public int id_user { get; set; }
    public bool? applied { get; set; }
}

public class ValidateCodeViewModel
{
    public int id_special_discount { get; set; }
    public string code { get; set; }
    public decimal percentage { get; set; }
    public bool is_valid { get; set; }
    public string message { get; set; }
}

public class SpecialDiscountWOViewModel
{
    public string code { get; set; }
    public int id_work_order { get; set; }
}
