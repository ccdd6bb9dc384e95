// Stands in for the outside systems that keep Kernel's catalogues and that Kernel.Daemon reads
// (commercial lines; branches, machine models, sampling items, users, transports), and for the source of
// CFDI metadata that Kernel.API's MetadataController fetches (the list under "metadata"): on
// 127.0.0.1:<port> (second argument), GET /<catalogue>?token=<token> answers the JSON list held under
// that name in the JSON file (first argument, read on each request); a token other than the third
// argument gets 401, a catalogue the file does not hold 404.
using System.Text.Json.Nodes;

var app = WebApplication.Create();
app.MapGet("/{catalogue}", (string catalogue, string token) =>
    token != args[2] ? Results.Unauthorized()
    : JsonNode.Parse(File.ReadAllText(args[0]))[catalogue] is JsonArray list ? Results.Text(list.ToJsonString(), "application/json")
    : Results.NotFound());
app.Run("http://127.0.0.1:" + args[1]);
