namespace Kernel.Domain.DTO.Configuration.ProfitTestPercentage;

public class CreateViewModel
{
    public int id_exam { get; set; }
    public decimal percentage { get; set; }
}

public class ProfitTestPercentageViewModel : CreateViewModel
{
    public string code { get; set; }
    public string name { get; set; }
}

public class ListDetailPercentageTestSearchViewModel
{
    public int id_rate { get; set; }
    public int? id_section { get; set; }
    public string search { get; set; }
}

/// <summary>
/// An exam's price in the rate against its cost: the profit percentage it gives, the one asked of it
/// (its own, else the general one) and the price that would give that one.
/// </summary>
public class ListDetailPercentageTest : ExamPriceViewModel
{
    public decimal cost { get; set; }
    public decimal? profit_percentage { get; set; }
    public decimal percentage { get; set; }
    public decimal suggested_price { get; set; }
}

/// <summary>
/// An agreement's discount range on an exam and the profit left at the discounted price.
/// </summary>
public class ListDetailPercentageAgreementsViewModel : ListDetailPercentageTest
{
    public int id_agreement { get; set; }
    public decimal discount { get; set; }
    public decimal agreement_price { get; set; }
}
