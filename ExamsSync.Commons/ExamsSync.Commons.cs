/*
 * Converts a DateTime to whole milliseconds since the Unix epoch, and lazily builds one shared
 * Redis connection on first request.
 */
using System;
using StackExchange.Redis;

namespace ExamsSync.Commons;
public class DateTimes {
    public static long JavascriptDateTime(DateTime DateTimeUTC) {
        DateTime javaTimeStampTm = new DateTime(1970, 1, 1, 0, 0, 0);
        javaTimeStampTm = DateTime.SpecifyKind(javaTimeStampTm, DateTimeKind.Utc);
        // Truncation drops sub-millisecond ticks, so 1.9 ms past the epoch yields 1.
        return Convert.ToInt64(Math.Truncate((DateTimeUTC - javaTimeStampTm).TotalMilliseconds));
    }
}

public class RedisDB {
    private static Lazy<ConnectionMultiplexer> _lazyConnectionMultiplexer;
    private static bool instanced = false;
    public static ConnectionMultiplexer GetConnection(string ConnectionString) {
        if (!instanced) {
            _lazyConnectionMultiplexer = new Lazy<ConnectionMultiplexer>(() => {
                return ConnectionMultiplexer.Connect(ConnectionString);
            });
            // Later calls reuse the first connection string and ignore any other passed
            // afterwards.
            instanced = true;
        }
        return _lazyConnectionMultiplexer.Value;
    }
}
