/*
 * Quote shapes. A quote has a client name and email, a branch, a commercial line, and tests that
 * are each an exam or a profile with a price. ListQuoterViewModel adds a code, a total and a date
 * for reads. QuoterInformation wraps a list with a count and a total, and GetQuoterModel asks for
 * one quote, with an optional email send.
 */
namespace Kernel.Domain.DTO.Configuration.Quoter;

public class QuoterTestView
{
    /// <summary>
    /// An int left out of the request binds as 0, so a new test arrives with id_quoter_test at 0.
    /// </summary>
    public int id_quoter_test { get; set; }
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string name { get; set; }
    public decimal price { get; set; }
}

public class CreateViewModel
{
    public string name { get; set; }
    public string email { get; set; }
    public int id_branch { get; set; }
    public int id_commercial_line { get; set; }
    /// <summary>
    /// tests starts empty, so a quote sent without tests has an empty list rather than null.
    /// </summary>
    public List<QuoterTestView> tests { get; set; } = new();
}

/// <summary>Changes the quote's client and adds the tests given without id_quoter_test.</summary>
public class UpdateViewModel
{
    public int id_quoter { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public List<QuoterTestView> tests { get; set; } = new();
}

public class ListQuoterViewModel
{
    public int id_quoter { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public int id_branch { get; set; }
    public int id_commercial_line { get; set; }
    public decimal total { get; set; }
    public DateTime created_at { get; set; }
    public List<QuoterTestView> tests { get; set; }
}

public class GetQuoterModel
{
    public int id_quoter { get; set; }
    public bool send_email { get; set; }
    public string email { get; set; }
}

public class ListTestByWorkOrder : ListQuoterViewModel
{
}

public class QuoterInformation
{
    public int count { get; set; }
    public decimal total { get; set; }
    public List<ListQuoterViewModel> quoters { get; set; }
}
