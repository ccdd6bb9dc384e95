/*
 * A social gender name, and the list row that adds its id.
 */
namespace Kernel.Domain.DTO.Configuration.SocialGender;

public class SocialGenderView
{
    public string name { get; set; }
}

public class SocialGenderList : SocialGenderView
{
    public int id_social_gender { get; set; }
}
