/*
 * Keeps the url of the view each signed-in user is on and decides whether that view is allowed.
 * The user id comes from the NameIdentifier claim. Without an injected Redis connection the view
 * is stored per id in a process-wide dictionary; otherwise it goes under a per-user Redis key.
 * HasAccess and GetMissingUrls compare against the urls IUserService.GetAccess returns across all
 * of the user's access groups. SetCurrentView has to be called first for HasAccess to check
 * anything.
 */
using System.Collections.Concurrent;
using System.Security.Claims;
using Kernel.Data;
using Kernel.Domain.DTO.Configuration.Profile;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using StackExchange.Redis;

namespace Kernel.Domain.Services
{
    /// <summary>
    /// Remembers the view (screen url) each user is on: in Redis when it is configured, else in this process.
    /// </summary>
    public class AccessService : IAccessService
    {
        /// <summary>
        /// Static, so it is shared by every instance in this process and is lost when the process
        /// stops.
        /// </summary>
        private static readonly ConcurrentDictionary<int, string> _views = new();
        private readonly DbContextKernel _context;
        private readonly IUserService _userService;
        private readonly IHttpContextAccessor _accessor;
        private readonly IDatabase _redis;

        public AccessService(DbContextKernel context, IUserService userService, IHttpContextAccessor accessor, IConnectionMultiplexer redis = null)
        {
            _context = context;
            _userService = userService;
            _accessor = accessor;
            _redis = redis?.GetDatabase();
        }

        /// <summary>
        /// A missing context, a missing claim or a non-integer value all give 0: "42" gives 42,
        /// while "abc" gives 0.
        /// </summary>
        private static int IdUser(HttpContext httpContext) => int.TryParse(httpContext?.User.FindFirstValue(ClaimTypes.NameIdentifier), out var id) ? id : 0;

        public void SetCurrentView(string view)
        {
            var id_user = IdUser(_accessor.HttpContext);
            if (_redis == null) _views[id_user] = view;
            else _redis.StringSet($"current_view:{id_user}", view);
        }

        public string GetCurrentView() => CurrentView(IdUser(_accessor.HttpContext));

        private string CurrentView(int id_user) => _redis == null ? _views.GetValueOrDefault(id_user) : _redis.StringGet($"current_view:{id_user}");

        private async Task<List<string>> GrantedUrls(int id_user) => (await _userService.GetAccess(id_user)).SelectMany(g => g.views).Select(v => v.url).ToList();

        /// <summary>
        /// The views the signed-in user is not granted.
        /// </summary>
        public async Task<object> GetMissingUrls()
        {
            var granted = await GrantedUrls(IdUser(_accessor.HttpContext));
            return await _context.Views.Where(v => !granted.Contains(v.url)).Select(v => new UrlViewModel { name = v.name, url = v.url }).ToListAsync();
        }

        /// <summary>
        /// Refuses a signed-in user whose current view is a known view none of their roles grant.
        /// </summary>
        public async Task<bool> HasAccess(HttpContext httpContext)
        {
            var id_user = IdUser(httpContext);
            // Access is allowed when there is no user, no stored view, or the view is not in the
            // Views table; only a known view must also be granted.
            var view = id_user == 0 ? null : CurrentView(id_user);
            return view == null || !await _context.Views.AnyAsync(v => v.url == view) || (await GrantedUrls(id_user)).Contains(view);
        }
    }
}
