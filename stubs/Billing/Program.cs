// Stands in for the billing service (PAC) that stamps and cancels Kernel.API's CFDIs: on 127.0.0.1:<port>
// (first argument), POST /stamp takes a CFDI's XML, adds a TimbreFiscalDigital complement with a new UUID
// and the stamp date, and answers {uuid, stamp_date, xml}; POST /cancel {uuid, motive} cancels a CFDI it
// stamped (404 for any other, or one already cancelled). What it stamped is kept in memory.
using System.Collections.Concurrent;
using System.Xml.Linq;

var stamped = new ConcurrentDictionary<string, DateTime>();
var app = WebApplication.Create();
app.MapPost("/stamp", async (HttpRequest request) =>
{
    var xml = XDocument.Parse(await new StreamReader(request.Body).ReadToEndAsync());
    var (uuid, date) = (Guid.NewGuid().ToString().ToUpperInvariant(), DateTime.Now);
    XNamespace tfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
    xml.Root.Add(new XElement(xml.Root.Name.Namespace + "Complemento", new XElement(tfd + "TimbreFiscalDigital", new XAttribute(XNamespace.Xmlns + "tfd", tfd),
        new XAttribute("Version", "1.1"), new XAttribute("UUID", uuid), new XAttribute("FechaTimbrado", date.ToString("s")))));
    stamped[uuid] = date;
    return Results.Json(new { uuid, stamp_date = date, xml = xml.ToString() });
});
app.MapPost("/cancel", (Cancellation c) => stamped.TryRemove(c.uuid ?? "", out _) ? Results.Json(new { c.uuid, c.motive, cancelled_at = DateTime.Now }) : Results.NotFound());
app.Run("http://127.0.0.1:" + args[0]);

record Cancellation(string uuid, string motive);
