/*
 * Models quotes of determinations: a create request with contact, sampling date, priced
 * determination lines and sample types, an update adding the key, a view with code, total and
 * creation date, diary and list rows, and the sampling data with its sample details. Detail rows
 * come in two layers, keys first and then their display text.
 */
namespace Kernel.Domain.DTO.Configuration.Micro.Quoter;

public class QuoterDetailItem
{
    public string name { get; set; }
    public decimal price { get; set; }
    /// <summary>
    /// An int count beside the decimal price of the line.
    /// </summary>
    public int quantity { get; set; }
}

public class QuoterTypeSampleItem
{
    public int id_mic_type_sample { get; set; }
    public int quantity { get; set; }
}

public class CreateQuoterModel
{
    public string name { get; set; }
    public string email { get; set; }
    /// <summary>
    /// Nullable, so a quote may carry no sampling date.
    /// </summary>
    public DateTime? date_sampling { get; set; }
    /// <summary>
    /// Both lists start empty, so a quote sent without lines binds as empty lists, not null.
    /// </summary>
    public List<QuoterDetailItem> determinations { get; set; } = new();
    public List<QuoterTypeSampleItem> type_samples { get; set; } = new();
}

public class UpdateQuoter : CreateQuoterModel
{
    public int id_quoter_determination { get; set; }
}

public class QuoterMicViewModel : UpdateQuoter
{
    public string code { get; set; }
    /// <summary>
    /// Given as a field; this class does not compute it from the lines.
    /// </summary>
    public decimal total { get; set; }
    public DateTime created_at { get; set; }
}

public class ItemDiary
{
    public int id_quoter_determination { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public DateTime? date_sampling { get; set; }
}

public class ListQuoterMicViewModel : ItemDiary
{
    public string email { get; set; }
    public decimal total { get; set; }
    public DateTime created_at { get; set; }
}

public class ItemDetailSample
{
    public int id_mic_detail_sample { get; set; }
    public int id_mic_sampling { get; set; }
    public int id_mic_type_sample { get; set; }
    /// <summary>
    /// Site area, thermometer and temperature are nullable, so a sample need not record them.
    /// </summary>
    public int? id_mic_site_area { get; set; }
    public int? id_thermometer { get; set; }
    public decimal? temperature { get; set; }
    public string description { get; set; }
}

/// <summary>
/// Adds display text for the keys of ItemDetailSample: code, type sample, site area and
/// thermometer.
/// </summary>
public class RespItemDetailSample : ItemDetailSample
{
    public string code { get; set; }
    public string type_sample { get; set; }
    public string site_area { get; set; }
    public string thermometer { get; set; }
}

/// <summary>A quote's sampling: where and when, the signature (a PNG file under Storage/SamplingFirms, sent as base64 in firm_image) and its samples.</summary>
public class DataSampling
{
    public int id_quoter_determination { get; set; }
    public string code { get; set; }
    public string name { get; set; }
    public int id_mic_sampling { get; set; }
    public int? id_mic_site { get; set; }
    public DateTime? date { get; set; }
    public string observations { get; set; }
    public string firm { get; set; }
    public string firm_image { get; set; }
    /// <summary>
    /// Starts empty; each sample carries id_mic_sampling to tie it back to this sampling.
    /// </summary>
    public List<ItemDetailSample> samples { get; set; } = new();
}
