// Stand-in for the program's server (the user's lists, the leads saved into them, the tools' plug-in
// settings) and for the classifieds site (a main page, two listing pages of one category, a page per
// ad). One HttpListener on 127.0.0.1 and the port it is given: the site under /site/, the server's
// calls under /api/, answered as { Success, Message, Data }. It keeps what it is sent, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class StubServer : IDisposable
    {
        // id, title, phone (empty: the ad shows none), location; the first four are on page 1.
        private static readonly string[][] Ads =
        {
            new[] { "1001", "Toyota Hilux 2015", "+263771234567", "Harare" },
            new[] { "1002", "Honda Fit 2012", "+263772345678", "Bulawayo" },
            new[] { "1003", "Nissan X-Trail 2010", "", "Mutare" },
            new[] { "1004", "Mazda Demio 2014", "+263773456789", "Gweru" },
            new[] { "1005", "Toyota Aqua 2016", "+263774567890", "Harare" },
            new[] { "1006", "Ford Ranger 2018", "+263775678901", "Masvingo" },
            new[] { "1007", "VW Polo 2011", "+263776789012", "Kwekwe" },
        };

        private readonly HttpListener listener = new HttpListener();

        private int visitors;

        public readonly List<JObject> Lists = new List<JObject> { NewList("1", "Leads"), NewList("2", "Dealers") };

        /// <summary>The leads saved into each list, by the list's id.</summary>
        public readonly Dictionary<string, List<JObject>> Leads = new Dictionary<string, List<JObject>>();

        public readonly List<JObject> Settings = new List<JObject>();

        public StubServer(int port)
        {
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            using (new StubServer(port))
            {
                Console.WriteLine($"Serving http://127.0.0.1:{port}/site/ and http://127.0.0.1:{port}/api/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => listener.Close();

        private static JObject NewList(string id, string name) => new JObject { ["Id"] = id, ["Name"] = name };

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                var response = context.Response;
                string body;
                try
                {
                    lock (Lists)
                        body = Answer(context.Request, response);
                }
                catch (Exception ex)
                {
                    response.StatusCode = 500;
                    body = ex.Message;
                }
                var bytes = Encoding.UTF8.GetBytes(body);
                response.ContentType = (response.ContentType ?? "text/html") + "; charset=utf-8";
                try
                {
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                    response.Close();
                }
                catch (IOException)
                {
                    // The browser stopped the page before it came.
                }
            }
        }

        private string Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var host = request.Url.GetLeftPart(UriPartial.Authority);
            if (parts[0] == "api")
            {
                response.ContentType = "application/json";
                var text = new StreamReader(request.InputStream).ReadToEnd();
                var body = JObject.Parse(text == "" ? "{}" : text);
                return JsonConvert.SerializeObject(Api(request.HttpMethod, parts.Skip(1).ToArray(), request.QueryString, body));
            }
            if (request.Cookies["visitor"] == null)
                response.SetCookie(new Cookie("visitor", (++visitors).ToString(), "/"));
            if (parts[0] != "site")
                return NotFound(response);
            if (parts.Length == 1)
                return Page("Classifieds", $"<a href=\"{host}/site/cars\">Cars &amp; SUV for sale</a>");
            if (parts.Length == 2 && parts[1] == "cars")
            {
                var page = request.QueryString["page"] == "2" ? 2 : 1;
                var items = Ads.Skip(page == 1 ? 0 : 4).Take(page == 1 ? 4 : 3).Select(ad =>
                    $"<li><a href=\"{host}/site/listings/{Slug(ad)}\"><img src=\"{host}/img/{ad[0]}.jpg\" alt=\"{ad[1]}\"></a><span>{ad[3]}</span></li>");
                var next = page == 1 ? $"<a rel=\"next\" href=\"{host}/site/cars?page=2\">Next</a>" : "";
                return Page($"Cars, page {page}", $"<ul class=\"divide-y divide-gray-100\">{string.Concat(items)}</ul>{next}");
            }
            var ad = parts.Length == 3 && parts[1] == "listings" ? Ads.FirstOrDefault(a => Slug(a) == parts[2]) : null;
            if (ad == null)
                return NotFound(response);
            var phone = ad[2] == "" ? "" : $"<a class=\"phone\" href=\"tel:{ad[2]}\">{ad[2]}</a>";
            return Page(ad[1], $"<h1>{ad[1]}</h1><p class=\"location\">{ad[3]}</p>{phone}");
        }

        private static string Slug(string[] ad) => ad[1].ToLowerInvariant().Replace(' ', '-') + "-" + ad[0];

        private static string Page(string title, string body) => $"<html><head><title>{title}</title></head><body>{body}</body></html>";

        private static string NotFound(HttpListenerResponse response)
        {
            response.StatusCode = 404;
            return Page("Not found", "<p>Not found</p>");
        }

        private static object Ok(object data, string message = "") => new { Success = true, Message = message, Data = data };

        private static object Fail(string message) => new { Success = false, Message = message };

        private object Api(string method, string[] path, System.Collections.Specialized.NameValueCollection query, JObject body)
        {
            var entity = body["Entity"] as JObject;
            switch (path.FirstOrDefault())
            {
                case "lists" when path.Length == 1 && method == "GET":
                    return Ok(Lists);
                case "lists" when path.Length == 1 && method == "POST":
                    var name = (string)body["Name"];
                    if (string.IsNullOrWhiteSpace(name))
                        return Fail("A list needs a name");
                    var list = NewList((Lists.Count + 1).ToString(), name);
                    Lists.Add(list);
                    return Ok(list);
                case "lists" when path.Length == 3 && path[2] == "leads" && method == "POST":
                    if (!Lists.Any(l => (string)l["Id"] == path[1]) || entity == null)
                        return Fail("No such list, or no lead");
                    if (!Leads.TryGetValue(path[1], out var leads))
                        Leads[path[1]] = leads = new List<JObject>();
                    var index = leads.FindIndex(l => (string)l["ExtId"] == (string)entity["ExtId"]);
                    if (index >= 0)
                        leads[index] = entity;
                    else
                        leads.Add(entity);
                    return Ok(entity, index >= 0 ? "updated" : "inserted");
                case "lists" when path.Length == 3 && path[2] == "leads" && method == "GET":
                    return Ok(Leads.TryGetValue(path[1], out var kept) ? kept : new List<JObject>());
                case "pluginsettings" when method == "GET":
                    return Ok(Settings.Where(s => (string)s["ToolCode"] == query["toolCode"]).ToList());
                case "pluginsettings" when method == "POST" && entity != null:
                    var old = Settings.FindIndex(s => (int?)s["Id"] == (int?)entity["Id"]);
                    if (old >= 0)
                        Settings[old] = entity;
                    else
                    {
                        entity["Id"] = Settings.Count + 1;
                        Settings.Add(entity);
                    }
                    return Ok(entity);
            }
            return Fail($"No call {method} {string.Join("/", path)}");
        }
    }
}
