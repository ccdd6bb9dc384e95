// Stands in for a MongoDB server: a one-member replica set primary on 127.0.0.1:<port> (first argument)
// speaking the wire protocol (OP_MSG; OP_QUERY for the first handshake) for hello, find, getMore,
// killCursors, insert, update ($set), aggregate ($match, $skip, $limit, or $changeStream then $match), with
// documents kept in memory and change events (insert, update) delivered to change streams.
using System.Net;
using System.Net.Sockets;
using System.Text;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

var me = "127.0.0.1:" + args[0];
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("MongoDB stand-in listening on " + me);
while (true)
{
    var client = listener.AcceptTcpClient();
    _ = Task.Run(() => Server.Serve(client, me));
}

class Cur { public string ns; public Queue<BsonDocument> queue; public int pos; public BsonDocument match; public string full; }

static class Server
{
    static readonly object L = new();
    static readonly Dictionary<string, List<BsonDocument>> data = new();
    static readonly List<BsonDocument> events = new();
    static readonly Dictionary<long, Cur> cursors = new();
    static readonly ObjectId election = ObjectId.GenerateNewId();
    static long next_cursor;
    static int next_request;

    public static void Serve(TcpClient client, string me)
    {
        using var s = client.GetStream();
        var r = new BinaryReader(s);
        try
        {
            while (true)
            {
                int len = r.ReadInt32(), id = r.ReadInt32(); r.ReadInt32(); int op = r.ReadInt32();
                var b = r.ReadBytes(len - 16);
                if (op == 2013)
                {
                    uint flags = BitConverter.ToUInt32(b, 0);
                    int p = 4, end = b.Length - ((flags & 1) != 0 ? 4 : 0);
                    BsonDocument cmd = null;
                    var seqs = new List<BsonElement>();
                    while (p < end)
                    {
                        byte kind = b[p++];
                        int n = BitConverter.ToInt32(b, p);
                        if (kind == 0) cmd = Doc(b, p, n);
                        else
                        {
                            int z = Array.IndexOf(b, (byte)0, p + 4);
                            var arr = new BsonArray();
                            for (int k = z + 1; k < p + n; k += BitConverter.ToInt32(b, k)) arr.Add(Doc(b, k, BitConverter.ToInt32(b, k)));
                            seqs.Add(new BsonElement(Encoding.UTF8.GetString(b, p + 4, z - p - 4), arr));
                        }
                        p += n;
                    }
                    foreach (var e in seqs) cmd[e.Name] = e.Value;
                    var res = Run(cmd, me).ToBson();
                    if ((flags & 2) == 0) Send(s, id, 2013, [0, 0, 0, 0, 0, .. res]);
                }
                else if (op == 2004)
                {
                    int q = Array.IndexOf(b, (byte)0, 4) + 9;
                    var cmd = Doc(b, q, BitConverter.ToInt32(b, q));
                    var res = Run(cmd.Contains("$query") ? cmd["$query"].AsBsonDocument : cmd, me).ToBson();
                    Send(s, id, 1, [.. new byte[16], 1, 0, 0, 0, .. res]);
                }
                else return;
            }
        }
        catch (IOException) { }
    }

    static BsonDocument Doc(byte[] b, int off, int n) => BsonSerializer.Deserialize<BsonDocument>(new MemoryStream(b, off, n));

    static void Send(Stream s, int to, int op, byte[] payload)
    {
        var m = new byte[16 + payload.Length];
        BitConverter.GetBytes(m.Length).CopyTo(m, 0);
        BitConverter.GetBytes(Interlocked.Increment(ref next_request)).CopyTo(m, 4);
        BitConverter.GetBytes(to).CopyTo(m, 8);
        BitConverter.GetBytes(op).CopyTo(m, 12);
        payload.CopyTo(m, 16);
        s.Write(m);
    }

    static BsonDocument Run(BsonDocument c, string me)
    {
        var name = c.GetElement(0).Name;
        var ns = c.GetValue("$db", "admin").AsString + "." + c[0];
        try
        {
            lock (L) return name switch
            {
                "hello" or "isMaster" or "ismaster" => new BsonDocument {
                    { "helloOk", true }, { "ismaster", true }, { "isWritablePrimary", true }, { "setName", "rs0" }, { "setVersion", 1 },
                    { "electionId", election }, { "hosts", new BsonArray { me } }, { "primary", me }, { "me", me },
                    { "maxBsonObjectSize", 16777216 }, { "maxMessageSizeBytes", 48000000 }, { "maxWriteBatchSize", 100000 },
                    { "localTime", DateTime.UtcNow }, { "logicalSessionTimeoutMinutes", 30 }, { "connectionId", 1 },
                    { "minWireVersion", 0 }, { "maxWireVersion", 21 }, { "readOnly", false }, { "ok", 1.0 } },
                "buildInfo" or "buildinfo" => new BsonDocument { { "version", "7.0.0" }, { "versionArray", new BsonArray { 7, 0, 0, 0 } }, { "ok", 1.0 } },
                "ping" or "endSessions" or "killAllSessions" => new BsonDocument("ok", 1.0),
                "find" => Batch(ns, Coll(ns).Where(d => Match(d, c.GetValue("filter", new BsonDocument()).AsBsonDocument))
                    .Skip(c.GetValue("skip", 0).ToInt32()).Take(Math.Abs(c.GetValue("limit", 0).ToInt32()) is var l and > 0 ? l : int.MaxValue),
                    c.GetValue("batchSize", 101).ToInt32()),
                "aggregate" => Aggregate(ns, c),
                "getMore" => GetMore(c),
                "killCursors" => new BsonDocument { { "cursorsKilled", new BsonArray(c["cursors"].AsBsonArray.Where(x => cursors.Remove(x.ToInt64()))) }, { "ok", 1.0 } },
                "insert" => Insert(ns, c["documents"].AsBsonArray),
                "update" => Update(ns, c["updates"].AsBsonArray),
                _ => throw new NotSupportedException("no such command: " + name)
            };
        }
        catch (Exception e) { return new BsonDocument { { "ok", 0.0 }, { "errmsg", e.Message }, { "code", e is KeyNotFoundException ? 43 : 59 } }; }
    }

    static List<BsonDocument> Coll(string ns) => data.TryGetValue(ns, out var l) ? l : data[ns] = new();

    static BsonDocument Batch(string ns, IEnumerable<BsonDocument> docs, int size)
    {
        var q = new Queue<BsonDocument>(docs.Select(d => d.DeepClone().AsBsonDocument));
        long id = 0;
        if (q.Count > size) cursors[id = ++next_cursor] = new Cur { ns = ns, queue = q };
        return Reply(ns, id, "firstBatch", Take(q, size), null);
    }

    static List<BsonDocument> Take(Queue<BsonDocument> q, int n) { var l = new List<BsonDocument>(); while (q.Count > 0 && l.Count < n) l.Add(q.Dequeue()); return l; }

    static BsonDocument Reply(string ns, long id, string key, IEnumerable<BsonDocument> docs, BsonValue token)
    {
        var cur = new BsonDocument { { key, new BsonArray(docs) }, { "id", id }, { "ns", ns } };
        if (token != null) cur["postBatchResumeToken"] = token;
        return new BsonDocument { { "cursor", cur }, { "ok", 1.0 } };
    }

    static BsonDocument Token(int n) => new("_data", n.ToString("X8"));

    static BsonDocument Aggregate(string ns, BsonDocument c)
    {
        var stages = c["pipeline"].AsBsonArray.Select(x => x.AsBsonDocument).ToList();
        int size = c.GetValue("cursor", new BsonDocument()).AsBsonDocument.GetValue("batchSize", 101).ToInt32();
        if (stages.Count > 0 && stages[0].GetElement(0).Name == "$changeStream")
        {
            var o = stages[0][0].AsBsonDocument;
            var from = o.GetValue("resumeAfter", o.GetValue("startAfter", BsonNull.Value));
            var cur = new Cur { ns = ns, full = o.GetValue("fullDocument", "default").AsString,
                pos = from.IsBsonNull ? events.Count : Convert.ToInt32(from["_data"].AsString, 16),
                match = new BsonDocument("$and", new BsonArray(stages.Skip(1).Select(x => x["$match"]))) };
            cursors[++next_cursor] = cur;
            return Reply(ns, next_cursor, "firstBatch", [], Token(cur.pos));
        }
        IEnumerable<BsonDocument> docs = Coll(ns);
        foreach (var st in stages)
        {
            var v = st[0];
            docs = st.GetElement(0).Name switch
            {
                "$match" => docs.Where(d => Match(d, v.AsBsonDocument)),
                "$skip" => docs.Skip(v.ToInt32()),
                "$limit" => docs.Take(v.ToInt32()),
                var n => throw new NotSupportedException("unsupported stage " + n)
            };
        }
        return Batch(ns, docs.ToList(), size);
    }

    static BsonDocument GetMore(BsonDocument c)
    {
        long id = c["getMore"].ToInt64();
        var cur = cursors[id];
        int size = c.GetValue("batchSize", int.MaxValue).ToInt32();
        if (cur.queue != null)
        {
            var batch = Take(cur.queue, size);
            if (cur.queue.Count == 0) cursors.Remove(id);
            return Reply(cur.ns, cur.queue.Count == 0 ? 0 : id, "nextBatch", batch, null);
        }
        var until = DateTime.UtcNow.AddMilliseconds(c.GetValue("maxTimeMS", 1000).ToInt32());
        var found = new List<BsonDocument>();
        while (true)
        {
            for (; cur.pos < events.Count && found.Count < size; cur.pos++)
            {
                var e = events[cur.pos];
                if (e["ns"]["db"] + "." + e["ns"]["coll"] != cur.ns || !Match(e, cur.match)) continue;
                e = e.DeepClone().AsBsonDocument;
                // With updateLookup, the fullDocument here is the copy taken when the update
                // happened, whereas MongoDB looks the document up when the event is returned, so
                // its copy can include later changes.
                if (cur.full != "updateLookup" && e["operationType"] == "update") e.Remove("fullDocument");
                found.Add(e);
            }
            var wait = (int)(until - DateTime.UtcNow).TotalMilliseconds;
            if (found.Count > 0 || wait <= 0) break;
            Monitor.Wait(L, wait);
        }
        return Reply(cur.ns, id, "nextBatch", found, Token(cur.pos));
    }

    static BsonDocument Insert(string ns, BsonArray docs)
    {
        foreach (BsonDocument d in docs)
        {
            // A document whose _id is already in the collection is added again here, whereas
            // MongoDB rejects it with a duplicate key error.
            if (!d.Contains("_id")) d.InsertAt(0, new BsonElement("_id", ObjectId.GenerateNewId()));
            Coll(ns).Add(d);
            Emit(ns, "insert", d, null);
        }
        return new BsonDocument { { "n", docs.Count }, { "ok", 1.0 } };
    }

    static BsonDocument Update(string ns, BsonArray updates)
    {
        int n = 0, modified = 0;
        foreach (BsonDocument u in updates)
        {
            var docs = Coll(ns).Where(d => Match(d, u["q"].AsBsonDocument)).Take(u.GetValue("multi", false).ToBoolean() ? int.MaxValue : 1).ToList();
            // Only $set is applied here. Other operators are ignored when a $set is present and
            // fail with code 43 when it is not, as a replacement document also does, and upsert is
            // ignored; MongoDB applies all of these.
            var set = u["u"]["$set"].AsBsonDocument;
            foreach (var d in docs)
            {
                n++;
                if (set.All(e => d.Contains(e.Name) && d[e.Name].Equals(e.Value))) continue;
                d.Merge(set, true);
                modified++;
                Emit(ns, "update", d, new BsonDocument { { "updatedFields", set }, { "removedFields", new BsonArray() } });
            }
        }
        return new BsonDocument { { "n", n }, { "nModified", modified }, { "ok", 1.0 } };
    }

    static void Emit(string ns, string op, BsonDocument d, BsonDocument description)
    {
        int dot = ns.IndexOf('.');
        var e = new BsonDocument {
            { "_id", Token(events.Count + 1) }, { "operationType", op }, { "clusterTime", new BsonTimestamp((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), events.Count + 1) },
            { "ns", new BsonDocument { { "db", ns[..dot] }, { "coll", ns[(dot + 1)..] } } }, { "documentKey", new BsonDocument("_id", d["_id"]) },
            { "fullDocument", d.DeepClone() } };
        if (description != null) e["updateDescription"] = description;
        events.Add(e);
        Monitor.PulseAll(L);
    }

    static BsonValue Get(BsonValue v, string path)
    {
        foreach (var k in path.Split('.')) v = v is BsonDocument d && d.TryGetValue(k, out var x) ? x : null;
        return v;
    }

    static bool Match(BsonDocument d, BsonDocument f) => f.All(e => e.Name switch
    {
        "$and" => e.Value.AsBsonArray.All(x => Match(d, x.AsBsonDocument)),
        "$or" => e.Value.AsBsonArray.Any(x => Match(d, x.AsBsonDocument)),
        _ => Test(Get(d, e.Name), e.Value)
    });

    static bool Test(BsonValue v, BsonValue c) => c is BsonDocument o && o.ElementCount > 0 && o.GetElement(0).Name.StartsWith('$')
        ? o.All(e => Op(v, e.Name, e.Value)) : Eq(v, c);

    static bool Eq(BsonValue v, BsonValue a) => (v ?? BsonNull.Value).CompareTo(a) == 0 || v is BsonArray l && l.Any(x => Eq(x, a));

    static int? Cmp(BsonValue v, BsonValue a) => v != null && (v.IsNumeric && a.IsNumeric || v.BsonType == a.BsonType) ? v.CompareTo(a) : null;

    /// <summary>
    /// Other operators, such as $ne or $exists, fail the command with code 59 here, whereas MongoDB
    /// supports them.
    /// </summary>
    static bool Op(BsonValue v, string op, BsonValue a) => op switch
    {
        "$eq" => Eq(v, a),
        "$in" => a.AsBsonArray.Any(x => Eq(v, x)),
        "$gt" => Cmp(v, a) > 0,
        "$gte" => Cmp(v, a) >= 0,
        "$lt" => Cmp(v, a) < 0,
        "$lte" => Cmp(v, a) <= 0,
        _ => throw new NotSupportedException("unsupported operator " + op)
    };
}
