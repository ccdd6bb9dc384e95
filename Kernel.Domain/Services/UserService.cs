/*
 * Manages user accounts and signs users in. Accounts are created, updated and soft-deleted either
 * by id_user or, in the API variants, by id_helen_users, and those edits find their user through
 * Find, which raises not found. Sign-in goes through IAuthenticationService, or a card lookup, and
 * then SignIn, which checks view access with GetAccess. It then either returns a token from Token
 * or stores and e-mails a six-digit code that ValidateToken later trades for one. Token, Refresh
 * and Key share the Jwt:Key secret and the Jwt:Issuer value, which also serves as audience.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Kernel.Data;
using Kernel.Domain.DTO.Security.Roles;
using Kernel.Domain.DTO.Security.User;
using Kernel.Domain.DTO.Security.Users;
using Kernel.Domain.Exceptions;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Models.Security;
using Kernel.Entities.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using StackExchange.Redis;

namespace Kernel.Domain.Services
{
    public class UserService : IUserService
    {
        /// <summary>
        /// Every query and change in this service goes through this context, and each public method
        /// saves its own changes.
        /// </summary>
        private readonly DbContextKernel _context;
        private readonly IConfiguration _config;
        private readonly IEmailService _emailService;
        private readonly IAuthenticationService _authService;

        public UserService(DbContextKernel context, IConfiguration config, IEmailService emailService, IAuthenticationService authService, IConnectionMultiplexer redis = null)
        {
            _context = context;
            _config = config;
            _emailService = emailService;
            _authService = authService;
        }

        /// <summary>
        /// Usernames are lowercased both for the duplicate check and for storage, so two names
        /// differing only in case collide. The conflict is raised before anything is added.
        /// </summary>
        public async Task Create(CreateViewModel model)
        {
            if (await _context.Users.AnyAsync(u => u.username == model.username.ToLower())) throw new KernelConflictException("The username is taken");
            var user = new User { username = model.username.ToLower(), name = model.name, email = model.email, is_admin = model.is_admin, id_helen_users = model.id_helen_users, card = model.card, two_factor = model.two_factor };
            // The password is handed to the authentication service before the entity is added, so
            // the row is saved with whatever SetPassword puts on it in a single SaveChanges.
            _authService.SetPassword(user, model.password);
            _context.Users.Add(user);
            await _context.SaveChangesAsync();
        }

        public Task CreateAPI(CreateViewModel model) => Create(model);

        public Task Update(UpdateViewModel model) => Update(model, u => u.id_user == model.id_user);

        /// <summary>
        /// The non-null guard means a model whose id_helen_users is null matches no user, so Find
        /// raises not found instead of updating an account that has no external id.
        /// </summary>
        public Task UpdateAPI(UpdateViewModel model) => Update(model, u => u.id_helen_users != null && u.id_helen_users == model.id_helen_users);

        /// <summary>
        /// The username is never changed here; only name, e-mail, admin flag, card and two-factor
        /// flag are overwritten from the model.
        /// </summary>
        private async Task Update(UpdateViewModel model, Expression<Func<User, bool>> where)
        {
            var user = await Find(where);
            (user.name, user.email, user.is_admin, user.card, user.two_factor) = (model.name, model.email, model.is_admin, model.card, model.two_factor);
            // An empty or null password leaves the current password as it is.
            if (!string.IsNullOrEmpty(model.password)) _authService.SetPassword(user, model.password);
            await _context.SaveChangesAsync();
        }

        public Task Delete(int id_user) => Delete(u => u.id_user == id_user);

        public Task DeleteAPI(int id_helen_users) => Delete(u => u.id_helen_users == id_helen_users);

        /// <summary>
        /// A soft delete: the row stays in the table and only deleted_at is stamped with local
        /// time.
        /// </summary>
        private async Task Delete(Expression<Func<User, bool>> where)
        {
            (await Find(where)).deleted_at = DateTime.Now;
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Shared lookup for the edit, delete, refresh and assignment methods; the first match is
        /// returned, and no match raises KernelNotFoundException.
        /// </summary>
        private async Task<User> Find(Expression<Func<User, bool>> where) =>
            await _context.Users.FirstOrDefaultAsync(where) ?? throw new KernelNotFoundException("User not found");

        public Task<List<UserViewModel>> List() => List(_context.Users);

        public Task<List<UserViewModel>> ListAPI() => List(_context.Users.Where(u => u.id_helen_users != null));

        /// <summary>
        /// The projection runs in the database, so only the listed columns are read and no password
        /// data leaves the query.
        /// </summary>
        private Task<List<UserViewModel>> List(IQueryable<User> users) => users.Select(u => new UserViewModel
        {
            id_user = u.id_user, username = u.username, name = u.name, email = u.email, is_admin = u.is_admin, id_helen_users = u.id_helen_users, card = u.card, two_factor = u.two_factor
        }).ToListAsync();

        /// <summary>
        /// A null query becomes an empty string, and Contains("") matches every row, so a null or
        /// empty search returns all users.
        /// </summary>
        public Task<List<SearchUserViewModel>> SearchUser(string query) => _context.Users
            .Where(u => u.username.Contains(query ?? "") || u.name.Contains(query ?? ""))
            .Select(u => new SearchUserViewModel { id_user = u.id_user, username = u.username, name = u.name }).ToListAsync();

        /// <summary>
        /// validation_strict takes the username alone; otherwise the e-mail address also signs in.
        /// </summary>
        public async Task<object> Login(LoginViewModel model, bool validation_strict) =>
            await SignIn(await _authService.Authenticate(model.username, model.password, !validation_strict));

        /// <summary>
        /// Sampling, Tracking and SendSample are view names; SignIn refuses the login unless the
        /// user's roles grant a view with exactly that name.
        /// </summary>
        public async Task<object> LoginSampling(LoginSamplingViewModel model) => await SignIn(await _authService.Authenticate(model.username, model.password), "Sampling");

        public async Task<object> LoginTracking(LoginSamplingViewModel model) => await SignIn(await _authService.Authenticate(model.username, model.password), "Tracking");

        public async Task<object> LoginSendSample(LoginSamplingViewModel model) => await SignIn(await _authService.Authenticate(model.username, model.password), "SendSample");

        /// <summary>
        /// The card alone identifies the user here, with no password; an unknown card raises an
        /// authentication error before SignIn runs.
        /// </summary>
        public async Task<object> LoginTrackingFromCard(LoginFromCardModel model) =>
            await SignIn(await _context.Users.FirstOrDefaultAsync(u => u.card == model.card) ?? throw new KernelAuthenticationException("Unknown card"), "Tracking");

        /// <summary>
        /// The sampling and tracking apps need a role that grants the view of that name (admins have all).
        /// A user with two_factor gets a code by e-mail instead of the token; ValidateToken trades it for one.
        /// </summary>
        private async Task<TokenViewModel> SignIn(User user, string view = null)
        {
            // GetAccess returns every view for an admin, so the check only restricts non-admins;
            // with no view named, no check is made.
            if (view != null && !(await GetAccess(user.id_user)).Any(g => g.views.Any(v => v.name == view))) throw new KernelForbiddenException($"No access to {view}");
            if (!user.two_factor) return Token(user);
            // GetInt32(1000000) gives 0 to 999999 and D6 pads it, so 4217 becomes 004217; the code
            // is saved before the mail is sent so ValidateToken can match it.
            user.two_factor_code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            await _context.SaveChangesAsync();
            await _emailService.Send(user.email, "Sign-in code", $"Your sign-in code is {user.two_factor_code}");
            // The response carries no token, only two_factor set to true, so the client knows to
            // ask for the code.
            return new TokenViewModel { id_user = user.id_user, username = user.username, is_admin = user.is_admin, two_factor = true };
        }

        public async Task<object> ValidateToken(LoginDFAViewModel model)
        {
            // The username is lowercased as at creation, and the null-code guard keeps users with
            // no pending code from matching.
            var user = await _context.Users.FirstOrDefaultAsync(u => u.username == model.username.ToLower() && u.two_factor_code != null && u.two_factor_code == model.code)
                ?? throw new KernelAuthenticationException("Wrong code");
            // Clearing the code makes it single-use: after this save the same code no longer
            // matches.
            user.two_factor_code = null;
            await _context.SaveChangesAsync();
            return Token(user);
        }

        /// <summary>
        /// A signed token, expired up to ten minutes ago at most, is traded for a new one.
        /// </summary>
        public async Task<object> Refresh(HttpRequest request)
        {
            // Only the text after "Bearer " is validated; the issuer is checked as both issuer and
            // audience, and lifetime checking is off so an expired token still passes here.
            var result = await new JwtSecurityTokenHandler().ValidateTokenAsync(request.Headers.Authorization.ToString().Replace("Bearer ", ""), new TokenValidationParameters
            {
                ValidIssuer = _config["Jwt:Issuer"], ValidAudience = _config["Jwt:Issuer"], ValidateLifetime = false, IssuerSigningKey = Key()
            });
            // Expiry is checked by hand with ten minutes of grace: a token valid to 12:00 UTC is
            // accepted at 12:09 and rejected at 12:11.
            if (!result.IsValid || result.SecurityToken.ValidTo.AddMinutes(10) < DateTime.UtcNow) throw new KernelAuthenticationException("Invalid token");
            // The new token is built from the user's current row, so a change to is_admin since
            // the old token takes effect now; a removed user raises not found.
            return Token(await Find(u => u.id_user == int.Parse(result.ClaimsIdentity.FindFirst(ClaimTypes.NameIdentifier).Value)));
        }

        /// <summary>
        /// The UTF-8 bytes of Jwt:Key form the HMAC key used both to sign in Token and to validate
        /// in Refresh.
        /// </summary>
        private SymmetricSecurityKey Key() => new(Encoding.UTF8.GetBytes(_config["Jwt:Key"]));

        private TokenViewModel Token(User user)
        {
            // The NameIdentifier claim holds id_user and is what Refresh reads back; every user
            // gets the User role and admins also get Admin.
            var claims = new List<Claim> { new(ClaimTypes.NameIdentifier, user.id_user.ToString()), new(ClaimTypes.Name, user.username), new(ClaimTypes.Role, "User") };
            if (user.is_admin) claims.Add(new(ClaimTypes.Role, "Admin"));
            // Issuer and audience are both Jwt:Issuer, no not-before is set, and the token expires
            // 24 hours after issue, signed with HMAC-SHA256.
            var token = new JwtSecurityToken(_config["Jwt:Issuer"], _config["Jwt:Issuer"], claims, null, DateTime.UtcNow.AddHours(24), new SigningCredentials(Key(), SecurityAlgorithms.HmacSha256));
            return new TokenViewModel { id_user = user.id_user, username = user.username, is_admin = user.is_admin, token = new JwtSecurityTokenHandler().WriteToken(token) };
        }

        public Task<List<int>> GetIdsSections(int id_user) => _context.UserSections.Where(s => s.id_user == id_user).Select(s => s.id_section).ToListAsync();

        /// <summary>
        /// Views granted by the user's roles (every view for an admin), by group.
        /// </summary>
        public async Task<List<GroupViewsViewModel>> GetAccess(int id_user)
        {
            // The admin flag is read first; an unknown id_user gives false here and an empty grant
            // set below, so the result is an empty list.
            var admin = await _context.Users.AnyAsync(u => u.id_user == id_user && u.is_admin);
            // This join is only composed, not run; it executes as a subquery inside the Views
            // query below, so views granted by several roles still appear once.
            var granted = from ur in _context.UserRoles
                          join r in _context.Roles on ur.id_role equals r.id_role
                          join rv in _context.RoleViews on r.id_role equals rv.id_role
                          where ur.id_user == id_user
                          select rv.id_view;
            // Filtering runs in the database; the grouping by group and the mapping to view models
            // happen in memory after ToListAsync.
            return (await _context.Views.Where(v => admin || granted.Contains(v.id_view)).ToListAsync()).GroupBy(v => v.group).Select(g => new GroupViewsViewModel
            {
                group = g.Key, views = g.Select(v => new ViewViewModel { id_view = v.id_view, name = v.name, url = v.url, group = v.group }).ToList()
            }).ToList();
        }

        public async Task AssingSections(AssingSectionsUserViewModel model)
        {
            // Used only as an existence check, so an unknown user raises not found before the
            // assignments change.
            await Find(u => u.id_user == model.id_user);
            // The whole set is replaced: every current section row of the user is removed and the
            // given ids added, both committed by one SaveChanges.
            _context.UserSections.RemoveRange(_context.UserSections.Where(s => s.id_user == model.id_user));
            _context.UserSections.AddRange(model.ids_sections.Select(id => new UserSection { id_user = model.id_user, id_section = id }));
            await _context.SaveChangesAsync();
        }

        public async Task AssingRoles(AssingRolesUserViewModel model)
        {
            await Find(u => u.id_user == model.id_user);
            // As with sections, the user's roles become exactly the given list, removed and
            // re-added in one save.
            _context.UserRoles.RemoveRange(_context.UserRoles.Where(s => s.id_user == model.id_user));
            _context.UserRoles.AddRange(model.ids_roles.Select(id => new UserRole { id_user = model.id_user, id_role = id }));
            await _context.SaveChangesAsync();
        }
    }
}
