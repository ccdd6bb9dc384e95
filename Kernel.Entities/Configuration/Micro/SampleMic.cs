namespace Kernel.Entities.Configuration.Micro;

/// <summary>
/// A null deleted_at means no deletion time has been recorded.
/// </summary>
public class SampleMic
{
    public int id_mic_sample { get; set; }
    public string name { get; set; }
    public DateTime? deleted_at { get; set; }
}
