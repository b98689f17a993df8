// Replacement of the server's ChinookService domain service, which is not in this repository. It
// serves GetArtists, GetAlbums and SubmitChanges over HTTP at
// <address>DeleteFromEntitySet-Web-ChinookService.svc/<operation>, in the shape that the RIA
// Services replacement's WebDomainClient sends and reads, from a part of the Chinook sample
// database (chinook.json) held in memory.
namespace ChinookService
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;
    using System.Threading.Tasks;

    public sealed class ChinookService : IDisposable
    {
        public const string Path = "DeleteFromEntitySet-Web-ChinookService.svc";

        private readonly HttpListener listener = new HttpListener();
        private Dictionary<string, List<JsonObject>> tables;

        public ChinookService(string address)
        {
            using (var data = typeof(ChinookService).Assembly.GetManifestResourceStream("chinook.json"))
            {
                tables = JsonNode.Parse(data).AsObject().ToDictionary(t => t.Key, t => t.Value.AsArray().Select(r => r.AsObject()).ToList());
            }
            listener.Prefixes.Add(address + Path + "/");
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            var address = args.Length > 0 ? args[0] : "http://localhost:5080/";
            using (new ChinookService(address))
            {
                Console.WriteLine("ChinookService listening at " + address + Path);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>The rows of a table as they are stored now.</summary>
        public IReadOnlyList<JsonObject> Rows(string table)
        {
            lock (listener)
            {
                return tables[table].Select(r => r.DeepClone().AsObject()).ToList();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext http;
                try
                {
                    http = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(http.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                JsonNode answer;
                try
                {
                    lock (listener)
                    {
                        var operation = http.Request.Url.Segments.Last();
                        answer = operation == "GetArtists" ? Query("Artist")
                            : operation == "GetAlbums" ? Query("Album")
                            : operation == "SubmitChanges" ? Submit(JsonNode.Parse(body).AsArray())
                            : throw new InvalidOperationException("No operation " + operation + ".");
                    }
                }
                catch (Exception e)
                {
                    http.Response.StatusCode = 500;
                    answer = new JsonObject { ["ErrorCode"] = 500, ["ErrorMessage"] = e.Message };
                }
                var bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                http.Response.ContentType = "application/json";
                http.Response.OutputStream.Write(bytes, 0, bytes.Length);
                http.Response.Close();
            }
        }

        private JsonObject Query(string table)
        {
            return new JsonObject { ["RootResults"] = new JsonArray(tables[table].Select(r => r.DeepClone()).ToArray()) };
        }

        /// <summary>
        /// Applies inserts (a new key, one above the highest), updates and deletes, all or nothing,
        /// and answers with the entities as stored. Like the database's foreign key from Album to
        /// Artist, an artist that still has albums can't be deleted.
        /// </summary>
        private JsonArray Submit(JsonArray changeSet)
        {
            var working = tables.ToDictionary(t => t.Key, t => t.Value.Select(r => r.DeepClone().AsObject()).ToList());
            var deletedArtists = new List<int>();
            var results = new JsonArray();
            foreach (var entry in changeSet)
            {
                var type = (string)entry["Type"];
                if (!working.TryGetValue(type, out var table))
                {
                    throw new InvalidOperationException("No entity type " + type + ".");
                }
                var key = type + "Id";
                var entity = entry["Entity"].DeepClone().AsObject();
                var stored = table.FirstOrDefault(r => (int)r[key] == (int)entity[key]);
                var operation = (string)entry["Operation"];
                if (operation == "Insert")
                {
                    entity[key] = table.Select(r => (int)r[key]).DefaultIfEmpty(0).Max() + 1;
                    table.Add(entity);
                }
                else if (stored == null)
                {
                    throw new InvalidOperationException(type + " " + entity[key] + " is not stored.");
                }
                else if (operation == "Update")
                {
                    table[table.IndexOf(stored)] = entity;
                }
                else
                {
                    table.Remove(stored);
                    if (type == "Artist")
                    {
                        deletedArtists.Add((int)entity[key]);
                    }
                }
                results.Add(new JsonObject { ["Id"] = entry["Id"].DeepClone(), ["Operation"] = operation, ["Entity"] = operation == "Delete" ? null : entity.DeepClone() });
            }
            var album = working["Album"].FirstOrDefault(a => deletedArtists.Contains((int)a["ArtistId"]));
            if (album != null)
            {
                throw new InvalidOperationException("The artist " + album["ArtistId"] + " can't be deleted: the album \"" + album["Title"] + "\" still refers to it.");
            }
            tables = working;
            return results;
        }
    }
}
