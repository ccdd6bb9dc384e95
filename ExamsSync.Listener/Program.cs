using System;
using System.Text.RegularExpressions;
using ExamsSync.Commons;
using StackExchange.Redis;
using Newtonsoft.Json;
using MongoDB.Driver;
using ExamsSync.Commons.DTO;
using Microsoft.Extensions.Configuration;

class Program
{
    static void Main(string[] args)
    {
        IConfigurationRoot configuration = new ConfigurationBuilder()
            .AddJsonFile($"appsettings.json", optional: false)
            .Build();

        IDatabase database = RedisDB.GetConnection(configuration.GetConnectionString("RedisConnection")).GetDatabase();

        // This pattern matches one or more digits and nothing else. An empty string never matches.
        Regex nimPattern = new Regex("^\\d+$");

        IMongoDatabase mongoDatabase = new MongoClient(configuration.GetConnectionString("MongoConnection")).GetDatabase(configuration["MongoDB:Database"]);
        var pipeline = new EmptyPipelineDefinition<ChangeStreamDocument<ResultViewModel>>().Match(change =>
        change.OperationType == ChangeStreamOperationType.Insert || change.OperationType == ChangeStreamOperationType.Update);
        // UpdateLookup makes update events carry the whole current document, so an update can be
        // cached just like an insert.
        var options = new ChangeStreamOptions { FullDocument = ChangeStreamFullDocumentOption.UpdateLookup };
        // The loop blocks on this single change-stream cursor. A failed wait ends the program with
        // its exception, and the end of the stream ends the loop. A change that cannot be cached
        // (e.g. a failed cache write or a null FullDocument) is skipped; the checker caches its
        // result again later.
        using var cursor = mongoDatabase.GetCollection<ResultViewModel>(configuration["MongoDB:Collection"]).Watch(pipeline, options).ToEnumerable().GetEnumerator();
        while (true)
        {
            if (!cursor.MoveNext())
                break;
            try
            {
                string nim = cursor.Current.FullDocument.nim;
                // Only NIMs made entirely of digits are cached. The value is the full
                // record as JSON, keyed by its Id.
                if (!string.IsNullOrEmpty(nim) && !string.IsNullOrWhiteSpace(nim) && nimPattern.IsMatch(nim))
                database.StringSet(cursor.Current.FullDocument.Id, JsonConvert.SerializeObject(cursor.Current.FullDocument));
            }
            catch (Exception)
            {
            }

        }
    }
}
