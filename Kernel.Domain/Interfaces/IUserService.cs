/*
 * Declares the user service: user maintenance in plain and API variants, user search, several
 * login entry points, token validation and refresh, and reading or assigning a user's sections,
 * roles and access groups. Every member is asynchronous.
 */
using Kernel.Domain.DTO.Security.Roles;
using Kernel.Domain.DTO.Security.Users;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.Interfaces
{
    public interface IUserService
    {
        Task Create(CreateViewModel model);
        Task CreateAPI(CreateViewModel model);
        Task Update(UpdateViewModel model);
        Task UpdateAPI(UpdateViewModel model);
        Task Delete(int id_user);
        Task DeleteAPI(int id_helen_users);
        Task<List<UserViewModel>> List();
        Task<List<UserViewModel>> ListAPI();
        Task<List<SearchUserViewModel>> SearchUser(string query);
        /// <summary>
        /// Each login variant returns object, so only the implementation fixes the shape of the
        /// result; this one also takes a validation_strict flag beside the model.
        /// </summary>
        Task<object> Login(LoginViewModel model, bool validation_strict);
        Task<object> LoginSampling(LoginSamplingViewModel model);
        Task<object> LoginTracking(LoginSamplingViewModel model);
        Task<object> LoginSendSample(LoginSamplingViewModel model);
        Task<object> LoginTrackingFromCard(LoginFromCardModel model);
        Task<object> ValidateToken(LoginDFAViewModel model);
        /// <summary>
        /// Refresh takes the raw HttpRequest rather than a model, so its input is whatever the
        /// implementation reads from that request.
        /// </summary>
        Task<object> Refresh(HttpRequest request);
        Task<List<int>> GetIdsSections(int id_user);
        Task<List<GroupViewsViewModel>> GetAccess(int id_user);
        Task AssingSections(AssingSectionsUserViewModel model);
        Task AssingRoles(AssingRolesUserViewModel model);
    }
}
