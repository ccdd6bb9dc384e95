/*
 * Common discount maintenance and lookups. Create, Update and GetNameList return untyped objects.
 * Authorization takes the acting user and an is_unauthorized flag. Searches run by free text or by
 * patient, commercial line and branch, and one discount's exams and profiles are fetched for a
 * patient with a membership flag.
 */
using Kernel.Domain.DTO.Configuration.CommonDiscounts;

namespace Kernel.Domain.Interfaces
{
    public interface ICommonDiscountService
    {
        Task<List<ListCommonDiscountsViewModel>> List();
        Task<object> Create(CommonDiscountViewModel model);
        Task<object> Update(CommonDiscountViewModel model);
        Task Delete(int id_common_discount);
        Task AuthorizedCommonDiscount(int id_common_discount, int id_user, bool is_unauthorized);
        Task<object> GetNameList(List<int> array_id_common_discount);
        Task<List<SearchCommonDiscountViewModel>> SearchCommonDiscount(string query);
        Task<List<ListFilterCompaingModel>> SearchCommonDiscountByPatient(int id_patient, int id_commercial_line, int id_branch);
        Task<ListFilterExamsProfilesCommonDiscount> GetExamsProfilesInCommonDiscount(int id_common_discount, int id_patient, int id_commercial_line, int id_branch, bool is_membership);
    }
}
