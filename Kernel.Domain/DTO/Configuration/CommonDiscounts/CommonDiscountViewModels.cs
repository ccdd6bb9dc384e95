/*
 * Describes common discounts: a list row with both percentages, validity dates and an
 * authorization flag, the full model with its scope lists, conditions and per-test percentages,
 * and the exams and profiles offered for a discount. Search and filter rows add nothing to the
 * list row.
 */
namespace Kernel.Domain.DTO.Configuration.CommonDiscounts;

public class ListCommonDiscountsViewModel
{
    public int id_common_discount { get; set; }
    public string name { get; set; }
    public string code { get; set; }
    public decimal percentage { get; set; }
    public decimal membership_percentage { get; set; }
    /// <summary>
    /// Both dates are non-nullable DateTime, so each discount row carries a full validity window.
    /// </summary>
    public DateTime date_from { get; set; }
    public DateTime date_to { get; set; }
    public bool is_authorized { get; set; }
}

public class SearchCommonDiscountViewModel : ListCommonDiscountsViewModel { }

public class ListFilterCompaingModel : ListCommonDiscountsViewModel { }

/// <summary>A discount with what it applies to: no branches, lines or conditions means any.</summary>
public class CommonDiscountViewModel : ListCommonDiscountsViewModel
{
    public int id_user_created { get; set; }
    /// <summary>
    /// Each scope list starts empty, so a request that omits one binds as an empty list, not null.
    /// </summary>
    public List<int> branches { get; set; } = new();
    public List<int> commercial_lines { get; set; } = new();
    public List<int> sections { get; set; } = new();
    public List<int> exams_exclude { get; set; } = new();
    public List<CommonDiscountConditionModel> conditions { get; set; } = new();
    public List<CommonDiscountTestModel> tests { get; set; } = new();
}

public class CommonDiscountConditionModel
{
    /// <summary>
    /// Gender and both ages are nullable, so a condition need not set all three.
    /// </summary>
    public int? id_gender { get; set; }
    public int? min_age { get; set; }
    public int? max_age { get; set; }
}

public class CommonDiscountTestModel
{
    /// <summary>
    /// Both keys are nullable, so one row can point to an exam or to a profile.
    /// </summary>
    public int? id_exam { get; set; }
    public int? id_profile { get; set; }
    public string name { get; set; }
    public decimal percentage { get; set; }
}

public class ListFilterExamsProfilesCommonDiscount
{
    /// <summary>
    /// Neither list is initialized, so either may be null.
    /// </summary>
    public List<CommonDiscountTestModel> exams { get; set; }
    public List<CommonDiscountTestModel> profiles { get; set; }
}
