// Stand-in for the OPAC web service: see Program.cs.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using System.Xml.Linq;

namespace OpacServer;

public sealed class Server : IDisposable
{
    const int PageSize = 15;
    static readonly string[] SearchFields = { "all", "titolo", "autore", "soggetto" };
    static readonly string[] HoldingFields = { "copie", "inprestito", "prenotazioni", "prenotabili", "prestabili", "riservabili" };

    static readonly JsonSerializerOptions Readable = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly HttpListener listener = new();
    readonly JsonObject data;
    readonly List<JsonObject> reservations = new();
    readonly object gate = new();

    public string OpacUrl { get; }
    public string RssUrl { get; }

    Server(int port, string dataFile)
    {
        data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
        foreach (var user in Array("utenti"))
            foreach (var r in user["prenotazioni"].AsArray())
                reservations.Add(new JsonObject
                {
                    ["uid"] = Str(user, "uid"), ["id"] = Str(r, "id"), ["codbib"] = Str(r, "codbib"), ["codrit"] = Str(r, "codrit"),
                    ["inizio"] = DateTime.Today.AddDays(-(int)r["giorni_dall_inizio"])
                });
        OpacUrl = $"http://127.0.0.1:{port}/opac/iphone";
        RssUrl = $"http://127.0.0.1:{port}/rss";
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
    }

    public static Server Start(int port, string dataFile = null)
    {
        var server = new Server(port, dataFile ?? Path.Combine(AppContext.BaseDirectory, "opac-data.json"));
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    public void Dispose() => listener.Close();

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Console.Error.WriteLine("OPAC: " + e.Message); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        string body, type;
        if (request.Url.AbsolutePath == "/rss")
        {
            body = Rss();
            type = "application/rss+xml; charset=utf-8";
        }
        else if (request.Url.AbsolutePath == "/opac/iphone")
        {
            var parameters = HttpUtility.ParseQueryString(request.Url.Query);
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    parameters.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            lock (gate)
                body = new JsonObject { ["action"] = Action(parameters) }.ToJsonString(Readable);
            type = "application/json; charset=utf-8";
        }
        else
        {
            context.Response.StatusCode = 404;
            context.Response.Close();
            return;
        }
        var bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    JsonObject Action(System.Collections.Specialized.NameValueCollection p)
    {
        switch (p["action"])
        {
            case null:
                var field = SearchFields.FirstOrDefault(f => p[f] != null);
                return field == null ? Ko("400", "Nessun campo di ricerca") : Records(Array("records").Where(r => Matches(r, field, p[field])));
            case "NOV":
                return Records(Array("records")
                    .Where(r => r["novita"] != null && (p["NOVT"] == "NOVT" || Str(r, "tipo") == p["NOVT"]))
                    .OrderByDescending(r => Str(r, "novita")));
            case "CRC":
                return Circulation(p["ids"]);
            case "BIB":
                return Ok(new JsonObject
                {
                    ["biblioteche"] = new JsonObject { ["bib"] = ListOrOne(Array("biblioteche").Select(b => Library(b, "codbib", "descrizione", "biblioteca_breve"))) }
                });
            case "DBI":
                var library = LibraryByCode(p["codbib"]);
                return library == null ? Ko("404", "Biblioteca sconosciuta") : Ok(new JsonObject { ["biblioteca"] = library.DeepClone() });
            case "LGN":
                return User(p) == null ? WrongCredentials() : Ok(new JsonObject());
            case "PRS":
                var user = User(p);
                return user == null ? WrongCredentials() : Ok(new JsonObject { ["records"] = UserRecords(user) });
            case "PRT":
                return Reserve(p);
            default:
                return Ko("400", "Azione sconosciuta");
        }
    }

    static bool Matches(JsonNode record, string field, string words)
    {
        string text = field == "all"
            ? string.Join(" ", Str(record, "titolo"), Str(record, "autore"), Str(record, "soggetto"), Str(record, "isbn"))
            : Str(record, field);
        return words.Split(' ', StringSplitOptions.RemoveEmptyEntries)
            .All(word => text.Contains(word, StringComparison.OrdinalIgnoreCase));
    }

    static JsonObject Records(IEnumerable<JsonNode> matches)
    {
        var all = matches.ToList();
        var page = all.Take(PageSize).Select(r => (JsonNode)new JsonObject
        {
            ["id"] = Str(r, "id"), ["titolo"] = Str(r, "titolo"), ["autore"] = Str(r, "autore"),
            ["autoreord"] = Str(r, "autore").ToLowerInvariant(), ["editore"] = Str(r, "editore"), ["edizione"] = Str(r, "edizione"),
            ["descrizione_fisica"] = Str(r, "descrizione_fisica"), ["abstract"] = Str(r, "abstract"), ["data1"] = Str(r, "data1"),
            ["resto"] = "", ["ordinetitolo"] = Str(r, "titolo").ToLowerInvariant(), ["isbn"] = Str(r, "isbn"), ["copertina"] = ""
        });
        return Ok(new JsonObject
        {
            ["records"] = new JsonObject
            {
                ["count"] = all.Count, ["from"] = all.Count == 0 ? 0 : 1, ["to"] = Math.Min(all.Count, PageSize),
                ["record"] = ListOrOne(page)
            }
        });
    }

    // The holdings of one item, with each library's reservations counted in its prenotazioni.
    JsonObject Circulation(string id)
    {
        var record = RecordById(id);
        var totals = new JsonObject();
        foreach (var f in HoldingFields) totals[f] = 0;
        var libraries = new List<JsonNode>();
        foreach (var (codbib, holding) in record?["copie"]?.AsObject() ?? new JsonObject())
        {
            var entry = Library(LibraryByCode(codbib), "codbib", "descrizione", "biblioteca_breve");
            foreach (var f in HoldingFields)
            {
                int n = (int)holding[f] + (f == "prenotazioni" ? reservations.Count(r => Str(r, "id") == id && Str(r, "codbib") == codbib) : 0);
                entry[f] = n;
                totals[f] = (int)totals[f] + n;
            }
            entry["semaforo"] = Semaforo(entry);
            libraries.Add(entry);
        }
        totals["status"] = "OK";
        totals["op"] = "CRC";
        totals["semaforo"] = Semaforo(totals);
        if (libraries.Count > 0) totals["biblioteca"] = ListOrOne(libraries);
        return totals;
    }

    static string Semaforo(JsonObject h)
    {
        int prenotabili = (int)h["prenotabili"];
        if (prenotabili - ((int)h["prenotazioni"] + (int)h["inprestito"]) > 0) return "verde";
        return prenotabili > 0 ? "giallo" : "rosso";
    }

    JsonObject UserRecords(JsonNode user)
    {
        string uid = Str(user, "uid");
        var loans = user["prestiti"].AsArray().Select(l =>
        {
            var due = DateTime.Today.AddDays((int)l["giorni_alla_restituzione"]);
            var library = LibraryByCode(Str(l, "codbib"));
            return (JsonNode)new JsonObject
            {
                ["titolo"] = Str(RecordById(Str(l, "id")), "titolo"), ["datarestituzione"] = Date(due),
                ["codbib"] = Str(library, "codbib"), ["biblioteca"] = Str(library, "descrizione"),
                ["ritardo"] = Math.Max(0, (DateTime.Today - due).Days).ToString(), ["copertina"] = ""
            };
        }).ToList();
        var holds = reservations.Where(r => Str(r, "uid") == uid).Select(r =>
        {
            var start = (DateTime)r["inizio"];
            var pickup = LibraryByCode(Str(r, "codrit"));
            var queue = reservations.Where(o => Str(o, "id") == Str(r, "id") && Str(o, "codbib") == Str(r, "codbib")).ToList();
            return (JsonNode)new JsonObject
            {
                ["titolo"] = Str(RecordById(Str(r, "id")), "titolo"), ["inizio"] = Date(start), ["scadenza"] = Date(start.AddDays(30)),
                ["codbib"] = Str(pickup, "codbib"), ["coda"] = (queue.IndexOf(r) + 1).ToString(),
                ["biblioteca"] = Str(pickup, "descrizione"), ["biblioteca_breve"] = Str(pickup, "biblioteca_breve"), ["copertina"] = ""
            };
        }).ToList();
        var prestiti = new JsonObject();
        if (loans.Count > 0) prestiti["prestito"] = ListOrOne(loans);
        var prenotazioni = new JsonObject();
        if (holds.Count > 0) prenotazioni["prenotazione"] = ListOrOne(holds);
        return new JsonObject { ["prestiti"] = prestiti, ["prenotazioni"] = prenotazioni };
    }

    JsonObject Reserve(System.Collections.Specialized.NameValueCollection p)
    {
        var user = User(p);
        if (user == null) return WrongCredentials();
        string uid = Str(user, "uid"), id = p["ids"], codbib = p["codbib"];
        if (reservations.Any(r => Str(r, "uid") == uid && Str(r, "id") == id))
            return Ko("550", "Documento già prenotato");
        var holding = RecordById(id)?["copie"]?[codbib ?? ""];
        if (holding == null || (int)holding["prenotabili"] == 0 || LibraryByCode(p["codrit"]) == null)
            return Ko("560", "Nessuna copia prenotabile in questa biblioteca");
        reservations.Add(new JsonObject { ["uid"] = uid, ["id"] = id, ["codbib"] = codbib, ["codrit"] = p["codrit"], ["inizio"] = DateTime.Today });
        return Ok(new JsonObject());
    }

    string Rss()
    {
        var items = Array("eventi").Select(e => new XElement("item",
            new XElement("title", Str(e, "title")), new XElement("link", Str(e, "link")),
            new XElement("description", Str(e, "description")), new XElement("author", Str(e, "author")),
            new XElement("category", Str(e, "category")), new XElement("guid", Str(e, "link")),
            new XElement("pubDate", Str(e, "pubDate")),
            new XElement("enclosure", new XAttribute("url", Str(e, "image")), new XAttribute("type", "image/jpeg"))));
        var rss = new XElement("rss", new XAttribute("version", "2.0"),
            new XElement("channel", new XElement("title", "Eventi in biblioteca"), new XElement("link", RssUrl),
                new XElement("description", "Gli eventi delle biblioteche della rete"), items));
        return new XDeclaration("1.0", "utf-8", null) + "\n" + rss;
    }

    JsonNode User(System.Collections.Specialized.NameValueCollection p) =>
        Array("utenti").FirstOrDefault(u => Str(u, "uid") == p["uid"] && Str(u, "pwd") == p["pwd"]);

    JsonNode RecordById(string id) => Array("records").FirstOrDefault(r => Str(r, "id") == id);

    JsonNode LibraryByCode(string codbib) => Array("biblioteche").FirstOrDefault(b => Str(b, "codbib") == codbib);

    IEnumerable<JsonNode> Array(string name) => data[name].AsArray();

    static JsonObject Library(JsonNode library, params string[] fields)
    {
        var entry = new JsonObject();
        foreach (var f in fields) entry[f] = Str(library, f);
        return entry;
    }

    // One item comes as an object and several as a list, as the OPAC sends them.
    static JsonNode ListOrOne(IEnumerable<JsonNode> items)
    {
        var list = items.ToList();
        return list.Count == 1 ? list[0] : new JsonArray(list.ToArray());
    }

    static string Str(JsonNode node, string name) => node?[name]?.GetValue<string>() ?? "";

    static string Date(DateTime d) => d.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

    static JsonObject Ok(JsonObject action)
    {
        action["status"] = "OK";
        return action;
    }

    static JsonObject WrongCredentials() => Ko("100", "Utente o password errati");

    static JsonObject Ko(string code, string text) =>
        new() { ["status"] = "KO", ["error"] = new JsonObject { ["code"] = code, ["$"] = text } };
}
