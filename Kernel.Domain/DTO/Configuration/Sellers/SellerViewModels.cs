/*
 * Seller shapes: name, email and phone, with id_seller added for updates and reused unchanged for
 * reads.
 */
namespace Kernel.Domain.DTO.Configuration.Sellers;

public class CreateViewModel
{
    public string name { get; set; }
    public string email { get; set; }
    public string phone { get; set; }
}

public class UpdateViewModel : CreateViewModel
{
    public int id_seller { get; set; }
}

public class SellerViewModel : UpdateViewModel { }
