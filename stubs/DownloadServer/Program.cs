// Stand-in for the maker's download server. It listens on 127.0.0.1, answers
// POST .../recentral_product_downloads.php (form fields country_get, Drivertab, ProductID, ok)
// from the catalogue file catalog.json, and serves GET of the files in the folder "files".
// Usage: mono DownloadServer.exe <port> [catalogue file] [files folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace DownloadServer
{
    public class Server : IDisposable
    {
        // The order the parser expects: "description" is followed by "download_global".
        private static readonly string[] Fields =
            { "version", "version_s", "show_date", "description", "download_global", "download_ftp", "url", "os", "show_download" };

        private readonly HttpListener listener = new HttpListener();
        private readonly string catalogPath;
        private readonly string filesFolder;

        public Server(int port, string catalogPath, string filesFolder)
        {
            this.catalogPath = catalogPath;
            this.filesFolder = filesFolder;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            byte[] body;
            if (request.HttpMethod == "POST" && request.Url.AbsolutePath.EndsWith("/recentral_product_downloads.php"))
            {
                string form = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                var fields = HttpUtility.ParseQueryString(form, Encoding.UTF8);
                body = Encoding.UTF8.GetBytes(Lookup(fields["ProductID"], fields["Drivertab"]));
                context.Response.ContentType = "text/html; charset=utf-8";
            }
            else
            {
                string name = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
                string path = Path.GetFullPath(Path.Combine(filesFolder, name));
                if (request.HttpMethod != "GET" || !path.StartsWith(Path.GetFullPath(filesFolder)) || !File.Exists(path))
                {
                    context.Response.StatusCode = 404;
                    return;
                }
                body = File.ReadAllBytes(path);
                context.Response.ContentType = "application/octet-stream";
            }
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// The catalogue is a JSON array of entries; each holds ProductID, Drivertab and the fields
        /// of the answer. It is read on every request, so edits apply at once.
        /// </summary>
        public string Lookup(string productId, string driverTab)
        {
            var entries = (object[])new JavaScriptSerializer().DeserializeObject(File.ReadAllText(catalogPath));
            var found = entries.Cast<Dictionary<string, object>>()
                .Where(e => string.Equals(Text(e, "ProductID"), productId, StringComparison.OrdinalIgnoreCase)
                            && Text(e, "Drivertab") == driverTab)
                .Select(e => "{" + string.Join(",", Fields.Select(f => Quote(f) + ":" + Quote(Text(e, f)))) + "}");
            return "[" + string.Join(",", found) + "]";
        }

        private static string Text(Dictionary<string, object> entry, string key)
        {
            object value;
            return entry.TryGetValue(key, out value) && value != null ? value.ToString() : "";
        }

        // Escapes as the server's JSON does: quotes, backslashes, slashes and control characters.
        private static string Quote(string value)
        {
            var sb = new StringBuilder("\"");
            foreach (char c in value)
            {
                if (c == '"' || c == '\\' || c == '/') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string catalog = args.Length > 1 ? args[1] : Path.Combine(folder, "catalog.json");
            string files = args.Length > 2 ? args[2] : Path.Combine(folder, "files");
            using (var server = new Server(port, catalog, files))
            {
                server.Start();
                Console.WriteLine("Download server on http://127.0.0.1:{0}/ (Ctrl+C to stop)", port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
