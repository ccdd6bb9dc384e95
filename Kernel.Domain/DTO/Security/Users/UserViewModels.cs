/*
 * User shapes for creation, reading, updating, sign-in, search and assignment of sections and
 * roles. [Required] lets data-annotation validation flag requests missing a username or password.
 * The read model has no password, and UpdateViewModel adds one back. Sign-in takes a username and
 * password, a card alone, or a username with a second-factor code.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Domain.DTO.Security.Users;

public class CreateViewModel
{
    [Required] public string username { get; set; }
    [Required] public string password { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public bool is_admin { get; set; }
    public int? id_helen_users { get; set; }
    public string card { get; set; }
    public bool two_factor { get; set; }
}

public class UserViewModel
{
    public int id_user { get; set; }
    public string username { get; set; }
    public string name { get; set; }
    public string email { get; set; }
    public bool is_admin { get; set; }
    public int? id_helen_users { get; set; }
    public string card { get; set; }
    public bool two_factor { get; set; }
}

/// <summary>
/// A user's new data; an empty password keeps the old one.
/// </summary>
public class UpdateViewModel : UserViewModel
{
    public string password { get; set; }
}

public class LoginViewModel
{
    [Required] public string username { get; set; }
    [Required] public string password { get; set; }
}

/// <summary>
/// Adds no members to LoginViewModel.
/// </summary>
public class LoginSamplingViewModel : LoginViewModel { }

public class LoginFromCardModel
{
    [Required] public string card { get; set; }
}

public class LoginDFAViewModel
{
    public string username { get; set; }
    public string code { get; set; }
}

public class SearchUserViewModel
{
    public int id_user { get; set; }
    public string username { get; set; }
    public string name { get; set; }
}

/// <summary>
/// The section ids list has no initializer and is null when omitted.
/// </summary>
public class AssingSectionsUserViewModel
{
    public int id_user { get; set; }
    public List<int> ids_sections { get; set; }
}

/// <summary>
/// The role ids list has no initializer and is null when omitted.
/// </summary>
public class AssingRolesUserViewModel
{
    public int id_user { get; set; }
    public List<int> ids_roles { get; set; }
}
