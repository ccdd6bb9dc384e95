using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;

namespace Kernel.Domain.DTO.Configuration.Profiles;

public class ProfileViewModel
{
    public int id_profile { get; set; }
    public string code { get; set; }
    public string name { get; set; }
}

public class CreateViewModel
{
    [Required] public string code { get; set; }
    [Required] public string name { get; set; }
    public List<int> exams { get; set; } = new();
}

public class UpdateViewModel : CreateViewModel
{
    public int id_profile { get; set; }
}

/// <summary>
/// A profile or an exam found by name or code; tipo is "profile" or "exam".
/// </summary>
public class SearchProfileExam
{
    public int id { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public string tipo { get; set; }
}

public class SearchProfileExamCode : SearchProfileExam
{
}

/// <summary>
/// A profile or exam with the exams it brings to a work order.
/// </summary>
public class SearchProfileSupplies : SearchProfileExam
{
    public List<string> exams { get; set; }
}

public class SearchProfile : ProfileViewModel
{
}

public class ProfileExamViewModel : SearchProfileExam
{
    public int? id_profile_exam { get; set; }
    public List<ProfileExamViewModel> exams { get; set; }
}

public class ProfileViewModelById : ProfileViewModel
{
    public List<ProfileExamViewModel> exams { get; set; }
}

public class FindProfileViewModel : ProfileViewModelById
{
    public int id_rate { get; set; }
    public decimal price { get; set; }
}

public class ListPricesByRates
{
    public int id_rate { get; set; }
    public string rate { get; set; }
    public decimal price { get; set; }
}

/// <summary>
/// A CSV file with the columns profile code, profile name and exam code, after a header line.
/// </summary>
public class UploadProfilesCsv
{
    [Required] public IFormFile file { get; set; }
}
