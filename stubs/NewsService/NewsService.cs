// Replacement for the app's news service, which can't be had here: it serves the paths that the
// app calls under App.Link() + "/api", from a JSON data file, and writes each device registration
// and each view report that it receives to the console.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace NewsService
{
    public static class NewsService
    {
        /// <summary>NewsService DATA_FILE PORT</summary>
        public static void Main(string[] args)
        {
            var app = Start(args[0], int.Parse(args[1]));
            Console.WriteLine("listening on " + string.Join(" ", app.Urls));
            app.WaitForShutdown();
        }

        /// <summary>Starts the service on 127.0.0.1 at the port (0 for a free one); Urls tells where.</summary>
        public static WebApplication Start(string dataFile, int port)
        {
            var data = JsonNode.Parse(File.ReadAllText(dataFile));
            var builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = builder.Build();
            app.Urls.Add($"http://127.0.0.1:{port}");

            app.MapGet("/api/api/Register", (string token, bool notifications) =>
            {
                Console.WriteLine($"register {token} notifications={notifications}");
                return Results.Ok(true);
            });
            app.MapGet("/api/api/Info", (string id, string type, int idType) =>
            {
                Console.WriteLine($"info {id} {type} {idType}");
                return Results.Ok(true);
            });
            app.MapGet("/api/api/{kind:regex(^(Actualites|Publications|Annonces|Videos)$)}", (string kind, int startat, int take, string lan) =>
            {
                var (lanField, dateField, _) = Fields(kind);
                var items = data[kind].AsArray()
                    .Where(item => (string)item[lanField] == lan)
                    .OrderByDescending(item => (DateTime)item[dateField])
                    .Skip(startat)
                    .Take(take);
                return Results.Json(items);
            });
            app.MapGet("/api/api/{kind:regex(^(Actualites|Videos)$)}/{id:int}", (string kind, int id) =>
            {
                var item = data[kind].AsArray().FirstOrDefault(i => (int)i[Fields(kind).id] == id);
                return item == null ? Results.NotFound() : Results.Json(item);
            });

            app.Start();
            return app;
        }

        /// <summary>The names of an item's language, date and id: videos name them otherwise.</summary>
        private static (string lan, string date, string id) Fields(string kind) =>
            kind == "Videos" ? ("langue", "date_v", "id") : ("Lan", "Date_Ac", "Id");
    }
}
