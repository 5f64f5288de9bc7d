// Stand-in for the game's online level server. It listens on 127.0.0.1 and keeps what is
// uploaded in a folder of its own: rows.txt holds one row a level,
// id]name.ext!.!author!.!ratingSum!.!plays!.!date!.!votes, and the files lie beside it.
// Start: LevelsServer PORT [FOLDER]; the game reaches it with http_proxy=http://127.0.0.1:PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;

namespace LevelsServer
{
    public static class Server
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args.Length > 1 ? args[1] : "levels-server").WaitForShutdown();
        }

        public static WebApplication Start(int port, string folder)
        {
            folder = Directory.CreateDirectory(folder).FullName;
            string index = Path.Combine(folder, "rows.txt");
            string author = "";
            var gate = new object();
            List<string[]> Rows() => File.Exists(index) ? File.ReadAllLines(index).Select(r => r.Split("!.!")).ToList() : new List<string[]>();
            void Save(List<string[]> rows) => File.WriteAllLines(index, rows.Select(r => string.Join("!.!", r)));
            string Name(string[] row) => row[0].Substring(row[0].IndexOf(']') + 1);
            string Answer(IEnumerable<string[]> rows) => string.Concat(rows.Select(r => string.Join("!.!", r) + "\n"));

            var app = WebApplication.CreateBuilder().Build();
            app.Urls.Add("http://127.0.0.1:" + port);
            app.MapPost("/show.php", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var rows = Rows().OrderByDescending(r => int.Parse(r[0].Split(']')[0]));
                if (form["type"] == "1") rows = rows.OrderByDescending(r => int.Parse(r[2]) / Math.Max(int.Parse(r[5]), 1));
                if (form["type"] == "2") rows = rows.OrderByDescending(r => int.Parse(r[3]));
                return Answer(rows.Skip(int.Parse(form["start"])).Take(int.Parse(form["count"])));
            });
            app.MapPost("/author.php", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                return Answer(Rows().Where(r => r[1] == form["author"]));
            });
            app.MapPost("/search.php", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                string name = form["name"];
                return Answer(Rows().Where(r => (form["type"] == "1" ? r[1] : Path.GetFileNameWithoutExtension(Name(r))).Contains(name, StringComparison.OrdinalIgnoreCase)));
            });
            // The game sends the author first, then the level's file; .miss and .blocks files
            // join the newest level of the same name.
            app.MapPost("/upload.php", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                if (form.Files.Count == 0) { author = form["author"]; return ""; }
                IFormFile file = form.Files[0];
                string name = Path.GetFileName(file.FileName);
                string id;
                lock (gate)
                {
                    var rows = Rows();
                    if (Path.GetExtension(name) == ".level")
                    {
                        id = (rows.Select(r => int.Parse(r[0].Split(']')[0])).DefaultIfEmpty(0).Max() + 1).ToString();
                        rows.Add(new[] { id + "]" + name, author, "0", "0", DateTime.Now.ToString("yyyy-MM-dd"), "0" });
                        Save(rows);
                    }
                    else
                    {
                        string level = Path.GetFileNameWithoutExtension(name) + ".level";
                        id = rows.Where(r => Name(r) == level).Select(r => r[0].Split(']')[0]).LastOrDefault() ?? "0";
                    }
                }
                using (var stream = File.Create(Path.Combine(folder, id + "]" + name))) await file.CopyToAsync(stream);
                return id;
            });
            app.MapGet("/levels/{file}", (string file) =>
            {
                string path = Path.Combine(folder, Path.GetFileName(file));
                if (!File.Exists(path) || path == index) return Results.NotFound();
                lock (gate)
                {
                    var rows = Rows();
                    foreach (var row in rows.Where(r => r[0] == Path.GetFileName(file))) row[3] = (int.Parse(row[3]) + 1).ToString();
                    Save(rows);
                }
                return Results.File(path, "application/octet-stream");
            });
            app.StartAsync().Wait();
            return app;
        }
    }
}
