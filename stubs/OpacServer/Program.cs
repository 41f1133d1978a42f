// Stand-in for the library network's OPAC web service (/opac/iphone) and its events feed (/rss),
// which can't be had here. It answers from opac-data.json as RestService asks and JsonParser
// reads, and keeps the reservations made while it runs.
using OpacServer;

int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
using var server = Server.Start(port);
Console.WriteLine("OPAC: " + server.OpacUrl);
Console.WriteLine("RSS:  " + server.RssUrl);
Thread.Sleep(Timeout.Infinite);
