/*
 * Special discounts: create, update and delete, authorization by a user id, code validation, and
 * applying a discount to a work order. GetInformationById returns the SpecialDiscount entity
 * directly rather than a view model.
 */
using Kernel.Domain.DTO.Configuration.SpecialDiscounts;
using Kernel.Entities.Configuration;

namespace Kernel.Domain.Interfaces
{
    public interface ISpecialDiscountService
    {
        Task<List<ListSpecialDiscountViewModel>> List();
        Task<object> Create(CreateViewModel model);
        Task AuthorizedSpecialDiscount(int id_special_discount, int user);
        Task Update(UpdateViewModel model);
        Task Delete(int id_special_discount);
        Task<object> GetInformation(GetInformationModel model);
        Task<object> ValidateCode(string code);
        Task<SpecialDiscount> GetInformationById(int id_special_discount);
        Task<ValidateCodeViewModel> ApplySpecialDiscountWorkOrder(SpecialDiscountWOViewModel model, int userId);
    }
}
