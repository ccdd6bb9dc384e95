/*
 * Creates discounts with a generated code, records the admin who authorizes them, and applies them
 * to a work order by code. Validate is the one rule set shared by ValidateCode and
 * ApplySpecialDiscountWorkOrder, so a code that checks as valid is the same one that can be
 * applied.
 */
using System.Security.Cryptography;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.SpecialDiscounts;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Domain.Utilities;
using Kernel.Entities.Configuration;
using Microsoft.EntityFrameworkCore;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// One-off discounts: each gets a random code, is valid once an admin authorizes it and until valid_until, and is used up
    /// by the work order it is applied to. An applied discount no longer changes.
    /// </summary>
    public class SpecialDiscountService : CatalogueService<SpecialDiscount>, ISpecialDiscountService
    {
        public SpecialDiscountService(DbContextKernel context) : base(context)
        {
        }

        public Task<List<ListSpecialDiscountViewModel>> List() => All<ListSpecialDiscountViewModel>();

        public async Task<object> Create(CreateViewModel model)
        {
            // The code is 8 hexadecimal characters taken from the cryptographic random generator;
            // the model's fields are copied onto the new entity.
            var discount = model.Copy(new SpecialDiscount { code = RandomNumberGenerator.GetHexString(8), created_at = DateTime.Now });
            _context.Add(discount);
            await _context.SaveChangesAsync();
            // The saved entity is copied into a list view for the caller.
            return discount.Copy<ListSpecialDiscountViewModel>();
        }

        public async Task AuthorizedSpecialDiscount(int id_special_discount, int user)
        {
            // Authorizing again overwrites the user and the time.
            var discount = await Find(id_special_discount);
            (discount.id_user_authorized, discount.authorized_at) = (user, DateTime.Now);
            await _context.SaveChangesAsync();
        }

        public async Task Update(UpdateViewModel model)
        {
            var discount = await Find(model.id_special_discount);
            // Once id_work_order is set, percentage, reason and validity stay fixed.
            if (discount.id_work_order != null) throw new KernelConflictException("The discount was applied already");
            (discount.percentage, discount.reason, discount.valid_until) = (model.percentage, model.reason, model.valid_until);
            await _context.SaveChangesAsync();
        }

        public Task Delete(int id_special_discount) => Remove(id_special_discount);

        /// <summary>The discounts the user made, applied or not if asked.</summary>
        public async Task<object> GetInformation(GetInformationModel model) =>
            await All<ListSpecialDiscountViewModel>(d => d.id_user == model.id_user && (model.applied == null || (d.id_work_order != null) == model.applied));

        /// <summary>
        /// An unknown code does not throw; it comes back as an invalid result.
        /// </summary>
        public async Task<object> ValidateCode(string code) => Validate(await _context.SpecialDiscount.FirstOrDefaultAsync(d => d.code == code), code);

        private static ValidateCodeViewModel Validate(SpecialDiscount d, string code)
        {
            // The checks run in this order and the first one that fails gives the message: a
            // discount that is both unauthorized and expired reports "Not authorized".
            var message = d == null ? "Unknown code" : d.authorized_at == null ? "Not authorized" : d.id_work_order != null ? "Already applied"
                : d.valid_until < DateTime.Now ? "Expired" : null;
            // With no discount found, the id and percentage are 0.
            return new ValidateCodeViewModel { id_special_discount = d?.id_special_discount ?? 0, code = code, percentage = d?.percentage ?? 0, is_valid = message == null, message = message ?? "Valid" };
        }

        public async Task<SpecialDiscount> GetInformationById(int id_special_discount) => await Find(id_special_discount);

        public async Task<ValidateCodeViewModel> ApplySpecialDiscountWorkOrder(SpecialDiscountWOViewModel model, int userId)
        {
            // The work order must exist before the code is checked.
            _ = await _context.WorkOrder.FindAsync(model.id_work_order) ?? throw new KernelNotFoundException("Work order not found");
            var discount = await _context.SpecialDiscount.FirstOrDefaultAsync(d => d.code == model.code);
            var result = Validate(discount, model.code);
            // An invalid code throws with the same message ValidateCode would return.
            if (!result.is_valid) throw new KernelConflictException(result.message);
            (discount.id_work_order, discount.id_user_applied, discount.applied_at) = (model.id_work_order, userId, DateTime.Now);
            await _context.SaveChangesAsync();
            // Returns the result computed before the apply: is_valid is true and the message is
            // "Valid".
            return result;
        }
    }
}
