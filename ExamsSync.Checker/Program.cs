/*
 * Polls a MongoDB collection for unflagged results whose epoch is zero or older than a configured
 * number of minutes, then handles each one by its nim. A result whose nim is not all digits gets
 * flagged in MongoDB. Any other result is stored in Redis as JSON under its Id. The program then
 * sleeps and repeats.
 */
using ExamsSync.Commons;
using ExamsSync.Commons.DTO;
using Microsoft.Extensions.Configuration;
using MongoDB.Driver;
using Newtonsoft.Json;
using StackExchange.Redis;
using System.Text.RegularExpressions;

IConfigurationRoot Config = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: false)
                .Build();

IDatabase cache = RedisDB.GetConnection(Config.GetConnectionString("RedisConnection")).GetDatabase();

MongoClient dbClientMongo = new MongoClient(Config.GetConnectionString("MongoConnection"));
IMongoDatabase dbMongo = dbClientMongo.GetDatabase(Config["MongoDB:Database"]).WithReadPreference(ReadPreference.Primary);

while (true)
{
    try
    {
        // Read again on every pass. Zero or less ends the program, and a missing key also ends it
        // because Convert.ToInt32 turns null into 0.
        int TimeoutChecking = Convert.ToInt32(Config["Config:TimeoutChecking"]);

        if(TimeoutChecking <= 0) {
            return;
        }

        // For example, TimeoutChecking 5 at 12:00 UTC gives a cutoff at 11:55.
        var timestampLimit = DateTimes.JavascriptDateTime(DateTime.UtcNow.AddMinutes(-TimeoutChecking));
        
        // Results with epoch 0 match at any age. Flagged results drop out of later passes, but
        // results sent to Redis stay unflagged and are written again each pass.
        List<ResultViewModel> listResult = dbMongo.GetCollection<ResultViewModel>(Config["MongoDB:Collection"])
            .AsQueryable().Where(x => ((x.epoch <= timestampLimit || x.epoch == 0) && x.flag == false)).ToList();

        var nimPattern = new Regex(@"^\d+$");

        foreach (var result in listResult)
        {
            // Periksa apakah nim terdiri hanya dari digit
            if (string.IsNullOrEmpty(result.nim) || string.IsNullOrWhiteSpace(result.nim) || (!nimPattern.IsMatch(result.nim)))
            {
                // Gunakan UpdateOne untuk menetapkan result.flag menjadi true
                dbMongo.GetCollection<ResultViewModel>(Config["MongoDB:Collection"]).UpdateOne(
                    x => x.Id == result.Id,
                    Builders<ResultViewModel>.Update.Set(x => x.flag, true)
                );
            }
            else
            {
                // Tambahkan data ke Redis
                cache.StringSet(result.Id, JsonConvert.SerializeObject(result));
            }
        }

        // Converts minutes to milliseconds, so 2 becomes 120000.
        int sleepTime = Convert.ToInt32(Config["Config:SleepTime"]) * 60 * 1000;
        Thread.Sleep(sleepTime);
    }
    catch(Exception ex) {
        throw ex;
    }
}
