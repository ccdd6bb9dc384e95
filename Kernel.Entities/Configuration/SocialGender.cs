/*
 * Social gender catalogue with an id and a name.
 */
using System.ComponentModel.DataAnnotations;
namespace Kernel.Entities.Configuration;

public class SocialGender
{
    [Key] public int id_social_gender { get; set; }
    public string name { get; set; }
}
