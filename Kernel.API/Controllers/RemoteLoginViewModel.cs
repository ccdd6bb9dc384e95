/*
 * Plain data holder pairing a list of group view models with integer sections.
 */
using System.Collections.Generic;
using Kernel.Domain.DTO.Security.Roles;

namespace Kernel.API.Controllers;

public class RemoteLoginViewModel
{
    /// <summary>
    /// Both lists start null until assigned.
    /// </summary>
    public List<GroupViewsViewModel> Access { get; set; }
    public List<int> Sections { get; set; }
}
