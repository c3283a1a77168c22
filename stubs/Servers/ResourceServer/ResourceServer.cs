// Stand-in for the maker's resource server (the libraries of skyboxes, templates, models and pictures that the
// resource panels list and download, with their categories and the models' dependency lists) and for its
// update check and notifications, which can't be had here: an HTTP server on 127.0.0.1 that computes every
// answer from the folder it is given (VISION_RESOURCE_SERVER and VISION_UPDATE_SERVER point the client at it).
// It runs by itself:
//   ResourceServer.exe <folder> [port]
// The folder holds <library>/<category>/<files> (a library is the code the address names: fsv.skybox,
// fsv.model, fsvs-template2, model3d, ...), update/version.txt with the installer beside it, and
// notifications/<app>/<id>.html; the README tells the layout. The tests start it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StandInServers;

namespace VisionServer
{
    public sealed class ResourceServer : IDisposable
    {
        /// <summary>The window size every notification asks for.</summary>
        public const int NotificationWidth = 800, NotificationHeight = 600;

        private static readonly string[] Pictures = { ".png", ".jpg", ".jpeg" };
        private const string Video = ".mp4";

        private readonly HttpListener listener = new HttpListener();
        private readonly string root;

        public string Address { get; }

        /// <summary>Serves the folder on 127.0.0.1 at the port; 0 takes a free one.</summary>
        public ResourceServer(string folder, int port = 0)
        {
            root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            Address = Loopback.Listen(listener, port);
            Loopback.Serve(listener, Handle);
        }

        public static void Main(string[] args)
        {
            var (folder, port) = Loopback.Arguments(args, "ResourceServer.exe <folder> [port]");
            var server = new ResourceServer(folder, port);
            Console.WriteLine("resource stand-in at " + server.Address + " serving " + server.root);
            Thread.Sleep(Timeout.Infinite);
        }

        private void Handle(HttpListenerContext ctx)
        {
            try
            {
                var parts = ctx.Request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                var query = Query(ctx.Request.Url.Query);
                string path = string.Join("/", parts);
                if (parts[0] == "files" && parts.Length > 1)
                {
                    SendFile(ctx, string.Join("/", parts.Skip(1)));
                }
                else if (path.StartsWith("client/resource/") && parts.Length == 4 && parts[3] == "taxonomy")
                {
                    Reply(ctx, Taxonomy(parts[2]));
                }
                else if (path.StartsWith("client/resource/") && parts.Length == 4 && parts[3] == "dependency")
                {
                    Reply(ctx, Dependencies(parts[2], query.TryGetValue("list", out var list) ? list : "[]"));
                }
                else if (path.StartsWith("client/resource/") && parts.Length == 3)
                {
                    Reply(ctx, Assets(parts[2], query));
                }
                else if (path == "vision3d/upgrade/latest-editor")
                {
                    Reply(ctx, LatestEditor());
                }
                else if (path == "webapis/appupdate/client-latest")
                {
                    Reply(ctx, ClientLatest());
                }
                else if (path == "api/notification/api.json")
                {
                    Reply(ctx, Notifications());
                }
                else
                {
                    Reply(ctx, null);
                }
            }
            catch (Exception e)
            {
                // what the folder holds could not be read (a wrong version.txt, ...): the reason, as plain text
                try
                {
                    var bytes = Encoding.UTF8.GetBytes(e.Message);
                    ctx.Response.StatusCode = 500;
                    ctx.Response.ContentType = "text/plain; charset=utf-8";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>The categories of a library are its subfolders, by name; a category's id is its place (from 1).</summary>
        private string[] Categories(string library)
        {
            var dir = Path.Combine(root, library);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetDirectories(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        private JObject Taxonomy(string library)
        {
            var names = Categories(library);
            if (names == null) return null;
            var categories = new JArray(names.Select((n, i) => new JObject { ["id"] = i + 1, ["name"] = n }));
            return Ok(new JObject { ["categories"] = categories });
        }

        /// <summary>
        /// A page of a library's assets: catid (0 or none: every category); search, contain and filter keep the
        /// assets whose name or category holds the keyword; page counts from 1, pagesize none: all. Libraries named "fsv.*" and the template
        /// library answer a page of asset records with the total, the others a list of title, url and thumbnail.
        /// </summary>
        private JObject Assets(string library, Dictionary<string, string> query)
        {
            var names = Categories(library);
            if (names == null) return null;
            int catid = Number(query, "catid", 0);
            if (catid < 0 || catid > names.Length)
            {
                return new JObject { ["code"] = "NotFound", ["msg"] = "没有这个分类" };
            }
            var folders = catid == 0 ? names : new[] { names[catid - 1] };
            var items = folders.SelectMany(c => Items(Path.Combine(root, library, c))).ToList();
            foreach (var key in new[] { "search", "contain", "filter" })
            {
                if (query.TryGetValue(key, out var word) && word.Trim().Length > 0)
                {
                    items = items.Where(i => (i.Category + "/" + i.Name).IndexOf(word.Trim(), StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                }
            }
            int total = items.Count;
            int size = Number(query, "pagesize", 0);
            if (size > 0)
            {
                items = items.Skip((Math.Max(1, Number(query, "page", 1)) - 1) * size).Take(size).ToList();
            }
            if (!library.StartsWith("fsv.") && library != "fsvs-template2")
            {
                return Ok(new JArray(items.Select(i => new JObject { ["title"] = i.Name, ["url"] = Url(i.File), ["thumbnail"] = Url(i.Thumbnail) })));
            }
            var list = new JArray(items.Select(i => new JObject
            {
                ["name"] = i.Name,
                ["url"] = Url(i.File),
                ["thumbnail"] = Url(i.Thumbnail),
                ["md5"] = Md5(i.File),
                ["size"] = new FileInfo(i.File).Length,
                ["profile"] = new JObject { ["format"] = Path.GetExtension(i.File).TrimStart('.'), ["preview"] = Url(i.Preview) }
            }));
            return Ok(new JObject { ["total"] = total, ["list"] = list });
        }

        private class Item
        {
            public string Category, Name, File, Thumbnail, Preview;
        }

        /// <summary>
        /// The files of a category by name: the files of one name (without extension) are one asset; a picture
        /// among them is its thumbnail, a video (.mp4, as the editor's local particle folders keep theirs) its
        /// preview, and the asset's file is the other one (or the video, then the picture, when alone).
        /// </summary>
        private static IEnumerable<Item> Items(string folder)
        {
            return Directory.GetFiles(folder)
                .GroupBy(Path.GetFileNameWithoutExtension)
                .OrderBy(g => g.Key, StringComparer.Ordinal)
                .Select(g =>
                {
                    var picture = g.FirstOrDefault(f => Pictures.Contains(Path.GetExtension(f).ToLowerInvariant()));
                    var video = g.FirstOrDefault(f => Path.GetExtension(f).ToLowerInvariant() == Video);
                    var file = g.FirstOrDefault(f => f != picture && f != video);
                    return new Item { Category = Path.GetFileName(folder), Name = g.Key, File = file ?? video ?? picture, Thumbnail = picture, Preview = file == null ? null : video };
                });
        }

        /// <summary>
        /// The list names files ([{"type":..,"name":..}]); each found anywhere in the library, by its name with or
        /// without extension, comes back with its address.
        /// </summary>
        private JObject Dependencies(string library, string list)
        {
            var dir = Path.Combine(root, library);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            var found = new JArray();
            foreach (var wanted in JArray.Parse(list))
            {
                var name = (string)wanted["name"];
                var file = files.FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
                if (file != null)
                {
                    found.Add(new JObject { ["url"] = Url(file), ["name"] = name, ["type"] = wanted["type"] });
                }
            }
            return new JObject { ["status"] = 200, ["list"] = found };
        }

        /// <summary>
        /// update/version.txt: the first line is the version (Version.Topic.Fixed.Patch), followed by "force" when
        /// the update must be taken; the other lines are what it changes.
        /// </summary>
        private string[] VersionLines()
        {
            var file = Path.Combine(root, "update", "version.txt");
            return File.Exists(file) ? File.ReadAllLines(file, Encoding.UTF8).Where(l => l.Trim().Length > 0).ToArray() : null;
        }

        private JObject LatestEditor()
        {
            var lines = VersionLines();
            if (lines == null) return null;
            var head = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var n = head[0].Split('.').Select(int.Parse).Concat(new int[4]).ToArray();
            return new JObject
            {
                ["version"] = new JObject { ["Version"] = n[0], ["Topic"] = n[1], ["Fixed"] = n[2], ["Patch"] = n[3] },
                ["forceUpdate"] = head.Contains("force"),
                ["Updates"] = new JArray(lines.Skip(1).Select(l => l.Trim()))
            };
        }

        /// <summary>The installer is the file in update/ beside version.txt.</summary>
        private JObject ClientLatest()
        {
            var lines = VersionLines();
            if (lines == null) return null;
            var head = lines[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var installer = Directory.GetFiles(Path.Combine(root, "update")).FirstOrDefault(f => Path.GetFileName(f) != "version.txt");
            return Ok(new JObject
            {
                ["CurrentVersionNumber"] = head[0],
                ["FileURL"] = Url(installer),
                ["Size"] = installer == null ? 0 : new FileInfo(installer).Length,
                ["ForceUpdate"] = head.Contains("force")
            });
        }

        /// <summary>notifications/&lt;app&gt;/&lt;id&gt;.html: a notification for that app, showing that page.</summary>
        private JArray Notifications()
        {
            var dir = Path.Combine(root, "notifications");
            if (!Directory.Exists(dir)) return new JArray();
            return new JArray(Directory.GetFiles(dir, "*.html", SearchOption.AllDirectories)
                .Where(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out _))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new JObject
                {
                    ["id"] = int.Parse(Path.GetFileNameWithoutExtension(f)),
                    ["app"] = new JArray(Path.GetFileName(Path.GetDirectoryName(f))),
                    ["htmlUrl"] = Url(f),
                    ["width"] = NotificationWidth,
                    ["height"] = NotificationHeight
                }));
        }

        /// <summary>A file of the folder, with its MD5 as the ETag; HEAD gives the headers only.</summary>
        private void SendFile(HttpListenerContext ctx, string relative)
        {
            var file = Path.GetFullPath(Path.Combine(root, relative));
            if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
            {
                Reply(ctx, null);
                return;
            }
            var bytes = File.ReadAllBytes(file);
            ctx.Response.Headers["ETag"] = "\"" + Md5(file) + "\"";
            var extension = Path.GetExtension(file).ToLowerInvariant();
            ctx.Response.ContentType = extension == ".png" ? "image/png" : Pictures.Contains(extension) ? "image/jpeg" : "application/octet-stream";
            ctx.Response.ContentLength64 = bytes.Length;
            if (ctx.Request.HttpMethod != "HEAD")
            {
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            ctx.Response.Close();
        }

        private string Url(string file)
        {
            if (file == null) return null;
            var relative = file.Substring(root.Length + 1).Split(Path.DirectorySeparatorChar);
            return Address + "files/" + string.Join("/", relative.Select(Uri.EscapeDataString));
        }

        private static string Md5(string file)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(file))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        private static JObject Ok(JToken data)
        {
            return new JObject { ["code"] = "OK", ["msg"] = "", ["data"] = data };
        }

        private static Dictionary<string, string> Query(string query)
        {
            var values = new Dictionary<string, string>();
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                values[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return values;
        }

        private static int Number(Dictionary<string, string> query, string key, int none)
        {
            return query.TryGetValue(key, out var text) && int.TryParse(text, out var n) ? n : none;
        }

        /// <summary>No answer (null) is a 404: the folder holds nothing for that address.</summary>
        private static void Reply(HttpListenerContext ctx, JToken body)
        {
            int status = 200;
            if (body == null)
            {
                status = 404;
                body = new JObject { ["code"] = "NotFound", ["msg"] = "no such resource" };
            }
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
