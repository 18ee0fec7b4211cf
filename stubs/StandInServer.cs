// Stand-in server: none of the four web services that xbox360MediaInterface calls can be reached
// here, so this serves small working copies of them on 127.0.0.1, from the files in stubs/data/:
// TheGamesDB's XML API under gamesdb/, the GiantBomb API under giantbomb/, the Xbox Live profile
// API under xboxlive/, and the console's web interface (a device, so its state is plain files)
// under console/.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Stubs {
    public class StandInServer {
        private readonly string dataDir;

        private StandInServer(string dataDir) {
            this.dataDir = dataDir;
        }

        /// <summary>
        /// Starts the server on a free port of 127.0.0.1 and points the stand-in clients'
        /// BaseUrl at it. Returns its base URL, ending in "/".
        /// </summary>
        public static string Start(string dataDir) {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            StandInServer server = new StandInServer(dataDir);
            new Thread(() => {
                while (true) {
                    server.serve(listener.GetContext());
                }
            }) { IsBackground = true }.Start();

            GiantBomb.Api.GiantBombRestClient.BaseUrl = url + "giantbomb/";
            TheGamesDBAPI.GamesDB.BaseUrl = url + "gamesdb/";
            return url;
        }

        private void serve(HttpListenerContext context) {
            string[] parts = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/').Split('/', 2);
            string path = parts.Length > 1 ? parts[1] : "";
            NameValueCollection query = context.Request.QueryString;
            string body;
            try {
                switch (parts[0]) {
                    case "gamesdb": body = gamesDb(path, query); break;
                    case "giantbomb": body = giantBomb(path, query); break;
                    case "xboxlive": body = profile(path); break;
                    case "console": body = console(path); break;
                    default: body = null; break;
                }
                context.Response.StatusCode = body == null ? 404 : 200;
            }
            catch (Exception e) {
                body = e.Message;
                context.Response.StatusCode = 500;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not found");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string gamesDb(string path, NameValueCollection query) {
            XElement data = XElement.Load(Path.Combine(dataDir, "gamesdb.xml"));
            XElement answer = new XElement("Data");
            if (path == "GetGame.php") {
                answer.Add(data.Element("baseImgUrl"), data.Elements("Game").Where(g => (string)g.Element("id") == query["id"]));
            }
            else if (path == "GetGamesList.php") {
                string platform = query["platform"];
                answer.Add(data.Elements("Game")
                    .Where(g => matches((string)g.Element("GameTitle"), query["name"]))
                    .Where(g => string.IsNullOrEmpty(platform) || (string)g.Element("Platform") == platform)
                    .Select(g => new XElement("Game", g.Element("id"), g.Element("GameTitle"), g.Element("ReleaseDate"), g.Element("Platform"))));
            }
            else {
                return null;
            }
            return answer.ToString();
        }

        private string giantBomb(string path, NameValueCollection query) {
            JObject data = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "giantbomb.json")));
            var games = data["games"].Children<JObject>();
            // Answers hold only error, status_code and results. GiantBomb API answers also carry
            // limit, offset, number_of_page_results, number_of_total_results and version.
            JObject answer = new JObject { ["error"] = "OK", ["status_code"] = 1 };
            if (query["api_key"] != (string)data["api_key"]) {
                answer = new JObject { ["error"] = "Invalid API Key", ["status_code"] = 100 };
            }
            else if (path == "search/") {
                // The resources parameter is ignored, and every game whose name holds the query
                // comes back at once, with no paging. The GiantBomb API answers search results one
                // page at a time.
                answer["results"] = new JArray(games.Where(g => matches((string)g["name"], query["query"])));
            }
            else if (path.StartsWith("game/")) {
                JObject game = games.FirstOrDefault(g => path == "game/" + g["id"] + "/");
                if (game == null) {
                    answer = new JObject { ["error"] = "Object Not Found", ["status_code"] = 101 };
                }
                else {
                    answer["results"] = game;
                }
            }
            else {
                return null;
            }
            return answer.ToString();
        }

        private string profile(string gamertag) {
            XElement player = XElement.Load(Path.Combine(dataDir, "xboxlive.xml")).Elements("Player")
                .FirstOrDefault(p => string.Equals((string)p.Element("Gamertag"), gamertag, StringComparison.OrdinalIgnoreCase));
            return player == null ? null : new XElement("Data", player).ToString();
        }

        private string console(string page) {
            string file = Path.Combine(dataDir, "console", page == "" ? "index.html" : Path.GetFileName(page));
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>
        /// A title matches a search when it holds the trimmed name, ignoring case.
        /// </summary>
        private static bool matches(string title, string name) {
            return title.Contains((name ?? "").Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
