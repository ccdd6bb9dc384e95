using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using System.Collections.Generic;

namespace ExamsSync.Commons.DTO;
public class ResultViewModel
{
    /// <summary>
    /// Stored as an ObjectId in the document, exposed as a string.
    /// Null Id lets the store assign one on insert.
    /// </summary>
    [BsonId]
    [BsonRepresentation(BsonType.ObjectId)]
    public string? Id { get; set; }
    public string nim { get; set; }
    public List<AnalyteViewModel> resultados { get; set; }
    public string cadena { get; set; }
    public string date { get; set; }
    public string hour { get; set; }
    public bool flag { get; set; }
    public string branch { get; set; }

    public string analyzer { get; set; }
    public bool is_control { get; set; }
    /// <summary>
    /// A double, unlike the long that JavascriptDateTime returns.
    /// </summary>
    public double epoch { get; set; }
}
