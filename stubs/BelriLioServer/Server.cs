// A small working replacement of the BelriLio server, which can't be had here: log-in, layer uploads, their
// import jobs, layers and web maps, on 127.0.0.1 only. It keeps what it is sent, and its log-ins, in its data folder.
// Usage: BelriLioServer.exe PORT DATA_FOLDER USER:PASSWORD [USER:PASSWORD…]
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelriLioServer
{
    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string dataFolder;
        private readonly Dictionary<string, string> passwords;
        private readonly string sessionsFile;
        private readonly Dictionary<string, string> csrfTokens;
        private readonly Dictionary<string, string> uploads = new Dictionary<string, string>();
        private readonly Dictionary<long, JObject> jobs = new Dictionary<long, JObject>();
        private readonly Dictionary<long, JObject> layers = new Dictionary<long, JObject>();

        public Server(int port, string dataFolder, IEnumerable<string> users)
        {
            this.dataFolder = dataFolder;
            Directory.CreateDirectory(dataFolder);
            sessionsFile = Path.Combine(dataFolder, "sessions.json");
            csrfTokens = File.Exists(sessionsFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(sessionsFile)) : new Dictionary<string, string>();
            passwords = users.Select(u => u.Split(new[] { ':' }, 2)).ToDictionary(u => u[0], u => u[1]);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public static void Main(string[] args)
        {
            new Server(int.Parse(args[0]), args[1], args.Skip(2)).Start();
            Console.WriteLine("BelriLio server stand-in listening on http://127.0.0.1:" + args[0] + "/, data in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() => { while (true) Handle(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        private class HttpError : Exception
        {
            public HttpError(int status, string message) : base(message) { Status = status; }

            public int Status { get; }
        }

        private void Handle(HttpListenerContext context)
        {
            object answer;
            try
            {
                lock (this) answer = Answer(context.Request, context.Response);
            }
            catch (Exception e)
            {
                context.Response.StatusCode = e is HttpError error ? error.Status : 400;
                answer = new { error = e.Message };
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Response.StatusCode);
        }

        private static string NewToken()
        {
            return Guid.NewGuid().ToString("N");
        }

        private object Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string path = request.Url.AbsolutePath;
            bool post = request.HttpMethod == "POST";
            if (post && path.EndsWith("/authenticate"))
            {
                JObject login = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
                if (!passwords.TryGetValue((string)login["username"] ?? "", out string password) || password != (string)login["password"])
                    throw new HttpError(401, "Wrong user name or password");
                string token = NewToken(), csrfToken = NewToken();
                csrfTokens[token] = csrfToken;
                File.WriteAllText(sessionsFile, JsonConvert.SerializeObject(csrfTokens));
                response.AddHeader("Set-Cookie", "CSRF-TOKEN=" + csrfToken + "; Path=/");
                return new { token };
            }

            string authorization = request.Headers["authorization"] ?? "";
            if (!authorization.StartsWith("Bearer ") || !csrfTokens.TryGetValue(authorization.Substring(7), out string csrf) || request.Headers["x-csrf-token"] != csrf)
                throw new HttpError(401, "Not logged in");

            if (post && path.EndsWith("/upload-layer"))
                return Upload(request);
            if (post && path.EndsWith("/import/create-layer-preupload.action"))
                return StartImport(request.QueryString);
            if (!post && path.Contains("/rest/importjobs/"))
            {
                List<JObject> found = path.Substring(path.LastIndexOf('/') + 1).Split(',').Select(id => Find(jobs, id)).ToList();
                return found.Count == 1 ? (object)found[0] : found;
            }
            if (!post && path.Contains("/rest/belriliolayers/"))
                return Find(layers, path.Substring(path.LastIndexOf('/') + 1));
            if (post && path.EndsWith("/rest/webmaps"))
                return CreateWebMap(JObject.Parse(new StreamReader(request.InputStream).ReadToEnd()));
            throw new HttpError(404, "Not found: " + path);
        }

        private static JObject Find(Dictionary<long, JObject> items, string id)
        {
            if (!items.TryGetValue(long.Parse(id), out JObject item))
                throw new HttpError(404, "Not found: " + id);
            return item;
        }

        // a multipart form with one file
        private object Upload(HttpListenerRequest request)
        {
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(body.ToArray()); // one character a byte
            string boundary = "--" + request.ContentType.Substring(request.ContentType.IndexOf("boundary=") + 9).Trim('"');
            int start = text.IndexOf("\r\n\r\n") + 4;
            int end = text.IndexOf("\r\n" + boundary, start);
            string fileName = Regex.Match(text.Substring(0, start), "filename=\"([^\"]*)\"").Groups[1].Value;

            string uploadDir = NewToken();
            string folder = Path.Combine(dataFolder, "uploads", uploadDir);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, Path.GetFileName(fileName));
            File.WriteAllBytes(file, body.ToArray().Skip(start).Take(end - start).ToArray());
            uploads[uploadDir] = file;
            string extension = Path.GetExtension(file).ToLower();
            return new { uploadDir, layerType = new[] { ".geojson", ".json", ".zip" }.Contains(extension) ? "Vector" : "Raster" };
        }

        private object StartImport(NameValueCollection query)
        {
            if (!uploads.TryGetValue(query["uploadDir"] ?? "", out string file))
                throw new HttpError(400, "Unknown upload folder");
            if (query["fileSize"] != new FileInfo(file).Length.ToString())
                throw new HttpError(400, "fileSize is not the uploaded file's size");
            var job = new JObject { ["id"] = jobs.Count + 1, ["layerId"] = null, ["status"] = "PROCESSING" };
            jobs[jobs.Count + 1] = job;
            ThreadPool.QueueUserWorkItem(_ => Import(job, file, query));
            return new { importJobId = job["id"] };
        }

        private void Import(JObject job, string file, NameValueCollection query)
        {
            var layer = new JObject { ["name"] = query["layerName"], ["type"] = query["layerType"], ["description"] = query["layerDescription"] };
            try
            {
                layer["style"] = string.IsNullOrEmpty(query["style"]) ? null : JToken.Parse(query["style"]);
                string extension = Path.GetExtension(file).ToLower();
                if (extension == ".zip")
                {
                    using (ZipArchive zip = ZipFile.OpenRead(file))
                        if (!zip.Entries.Any(e => e.Name.ToLower().EndsWith(".shp")))
                            throw new InvalidDataException("The zip holds no .shp");
                }
                else if (extension == ".geojson" || extension == ".json")
                {
                    JObject collection = JObject.Parse(File.ReadAllText(file));
                    if ((string)collection["type"] != "FeatureCollection")
                        throw new InvalidDataException("Not a GeoJSON FeatureCollection");
                    layer["featureCount"] = ((JArray)collection["features"]).Count;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Import of " + file + " failed: " + e.Message);
                lock (this) job["status"] = "FAILED";
                return;
            }
            lock (this)
            {
                layer["id"] = layers.Count + 1;
                layers[layers.Count + 1] = layer;
                job["layerId"] = layer["id"];
                job["status"] = "COMPLETED";
            }
        }

        private JObject CreateWebMap(JObject map)
        {
            foreach (JToken node in map["layerTree"]["nodeConfigs"])
                if (!layers.ContainsKey((long)node["layer"]))
                    throw new HttpError(400, "Unknown layer: " + node["layer"]);
            string folder = Path.Combine(dataFolder, "webmaps");
            Directory.CreateDirectory(folder);
            map["id"] = Directory.GetFiles(folder).Length + 1;
            File.WriteAllText(Path.Combine(folder, map["id"] + ".json"), map.ToString());
            return map;
        }
    }
}
