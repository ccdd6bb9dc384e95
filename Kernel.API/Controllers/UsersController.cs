/*
 * Exposes user accounts and sign-in at api/Users, all backed by IUserService. Admin-role actions
 * create, update and delete users and assign sections and roles, while User-role actions list and
 * search users. The login variants, Refresh and ValidateToken carry no Authorize attribute. The
 * actions whose names end in API are gated instead by comparing a token from the query or route
 * with the configured API:Token value. Results from the service are returned unchanged as 200
 * bodies.
 */
using Kernel.API.Auxiliars;
using Kernel.Domain.DTO.Security.Roles;
using Kernel.Domain.DTO.Security.Users;
using Kernel.Domain.Interfaces;
using Kernel.Entities.Models.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers;

[Route("api/[controller]")]
[ApiController]
public class UsersController : ControllerBase
{
    private readonly IUserService _userService;
    private readonly IEmailService _emailService;
    /// <summary>
    /// Read only for the API:Token value that the actions ending in API compare against.
    /// </summary>
    private readonly IConfiguration _config;
    public UsersController(IUserService userService, IEmailService emailService, IConfiguration config) 
    {
        _userService = userService;
        _emailService = emailService;
        _config= config;
    }

    [HttpPost("[action]")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Create(CreateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _userService.Create(model);
        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> Login(LoginViewModel model, bool validation_strict = true)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var login_result = await _userService.Login(model, validation_strict);

        return Ok(login_result);
    }

    [HttpPost("[action]")]
    public async Task<ActionResult<RemoteLoginViewModel>> LoginRemote()
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        // The id comes from the request's User principal via Token.GetIdUser rather than from a
        // body. The two lookups below run one after the other, sections first, and then access.
        var id_user = Token.GetIdUser(User);
        var sections = await _userService.GetIdsSections(id_user);
        var access = await _userService.GetAccess(id_user);
        // Both lookups are combined into a single RemoteLoginViewModel for the response.
        return Ok( new RemoteLoginViewModel{ Sections = sections, Access = access});
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> LoginSampling(LoginSamplingViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var login_result = await _userService.LoginSampling(model);

        return Ok(login_result);
    }

    /// <summary>
    /// Takes the same LoginSamplingViewModel as LoginSampling and LoginSendSample, and only the
    /// service method called differs.
    /// </summary>
    [HttpPost("[action]")]
    public async Task<IActionResult> LoginTracking(LoginSamplingViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var login_result = await _userService.LoginTracking(model);

        return Ok(login_result);
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> LoginTrackingFromCard(LoginFromCardModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var login_result = await _userService.LoginTrackingFromCard(model);

        return Ok(login_result);
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> Refresh()
    {
        // No model is bound here. The whole HttpRequest is handed to the service, and its result
        // becomes the body.
        var refresh_token = await _userService.Refresh(Request);
        return Ok(refresh_token);
    }

    [HttpGet]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<UserViewModel>>> List()
    {
        return await _userService.List();
    }

    [HttpPut("[action]")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Update(UpdateViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _userService.Update(model);
        return Ok();
    }

    [HttpDelete("{id_user}")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> Delete(int id_user)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _userService.Delete(id_user);
        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> ValidateToken(LoginDFAViewModel model)
    {
        var login_result = await _userService.ValidateToken(model);

        return Ok(login_result);
    }

    [HttpGet("[action]")]
    [Authorize(Roles = "User")]
    public async Task<ActionResult<List<SearchUserViewModel>>> SearchUser([FromQuery] string query)
    {
        return await _userService.SearchUser(query);
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> CreateAPI(CreateViewModel model, [FromQuery]string token)
    {
        // This is an exact, case-sensitive string comparison of the query token with the
        // configuration value API:Token. Any mismatch returns 401 without calling the service.
        var _token = _config["API:Token"];
        if (_token != token) return Unauthorized();

        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _userService.CreateAPI(model);

        return Ok();
    }

    /// <summary>
    /// The route is api/Users/{id_helen_users}/{token}. Its two segments keep it apart from Delete,
    /// whose template has one, and here the token travels in the path rather than the query.
    /// </summary>
    [HttpDelete("{id_helen_users}/{token}")]
    public async Task<IActionResult> DeleteAPI(int id_helen_users, [FromRoute] string token)
    {
        var _token = _config["API:Token"];
        if (_token != token) return Unauthorized();

        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        await _userService.DeleteAPI(id_helen_users);
        return Ok();
    }

    [HttpPut("[action]")]
    public async Task<IActionResult> UpdateAPI([FromBody]UpdateViewModel model, [FromQuery]string token)
    {
        var _token = _config["API:Token"];
        if (_token != token) return Unauthorized();

        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }

        await _userService.UpdateAPI(model);

        return Ok();
    }

    [HttpGet("[action]")]
    public async Task<ActionResult<List<UserViewModel>>> ListAPI([FromQuery] string token)
    {
        // Uses the same API:Token check as CreateAPI, and on a match the service's list is
        // returned as a 200 body.
        var _token = _config["API:Token"];
        if (_token != token) return Unauthorized();

        return await _userService.ListAPI();
    }


    [HttpPut("[action]")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> AssingSections(AssingSectionsUserViewModel model)
    {
        // AssingSections and AssingRoles pass their models straight to the service and return an
        // empty 200.
        await _userService.AssingSections(model);
        return Ok();
    }

    [HttpPut("[action]")]
    [Authorize(Roles = "Admin")]
    public async Task<IActionResult> AssingRoles(AssingRolesUserViewModel model)
    {
        await _userService.AssingRoles(model);
        return Ok();
    }

    [HttpPost("[action]")]
    public async Task<IActionResult> LoginSendSample(LoginSamplingViewModel model)
    {
        if (!ModelState.IsValid)
        {
            return BadRequest(ModelState);
        }
        var login_result = await _userService.LoginSendSample(model);

        return Ok(login_result);
    }
}
