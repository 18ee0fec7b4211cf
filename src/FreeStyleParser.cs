/*
 * Collects game details from two places, the console's web interface and TheGamesDB's XML API, and
 * maps them into gameData records. getInfo reads JSON from two console endpoints. getInfoHTML
 * prints selected fields of a console HTML page. getGamesByCriteria searches TheGamesDB by name,
 * with optional platform and date filters. getGameDataByID loads one full record and builds its
 * image URLs. Every request URL starts from the static consoleUrl or gamesDbUrl fields as they are
 * at call time. Most reads of a single field sit in their own try, so a missing element leaves
 * only that property at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace xbox360MediaInterface {

    public class gameData {
        /// <summary>
        /// Holds a source prefix and then the id: "gb" for records built in FreeStyleParser and
        /// from Giant Bomb, and "gdb" for records from the TheGamesDBAPI library.
        /// </summary>
        public string thegamedbid { get; set; }
        public string title { get; set; }
        public string titleid { get; set; }
        public string developer { get; set; }
        public string publisher { get; set; }
        public string description { get; set; }
        public string esrb { get; set; }
        /// <summary>
        /// Stays 0 when the source has no rating or the rating text fails to parse.
        /// </summary>
        public double rating { get; set; }
        public string resolution { get; set; }
        public string bannerURL { get; set; }
        public string coverURL { get; set; }
        public string thumbnailURL { get; set; }
        public string platform { get; set; }
        public string trailer { get; set; }
        public string clearartURL { get; set; }
        public string fanartURL { get; set; }
        /// <summary>
        /// Stays default(DateTime) when no date could be read. The date filters compare against
        /// this exact value, so such entries match no requested date other than DateTime.MinValue.
        /// </summary>
        public DateTime releaseDate { get; set; }
    }

    public class FreeStyleParser {
        /// <summary>
        /// Base address of the console's web interface, used for every console URL.
        /// </summary>
        public static string consoleUrl = "http://192.168.0.175:9999/";
        /// <summary>
        /// Base address of TheGamesDB's XML API.
        /// </summary>
        public static string gamesDbUrl = "http://thegamesdb.net/api/";

        /// <summary>
        /// Returns a gameData in which only titleid (from getGameInfo) and title (from
        /// getLiveInfo's fulltitle) are filled; every other property keeps its default.
        /// </summary>
        public static gameData getInfo() {
            gameData thisGameInfo = new gameData();

            string strRESTURL;

            System.Net.WebClient client;
            System.IO.Stream stream;
            System.IO.StreamReader reader;
            Newtonsoft.Json.Linq.JObject jPayload;

            // One WebClient serves both requests. Any failure in this block is swallowed, so
            // titleid, title or both stay null; titleid stays set if only the second request
            // fails.
            try {
                strRESTURL = consoleUrl + "getGameInfo";


                client = new System.Net.WebClient();

                stream = client.OpenRead(strRESTURL);
                reader = new System.IO.StreamReader(stream);

                // Only the first line of the response is parsed, so the endpoint's JSON must fit
                // on a single line.
                jPayload = Newtonsoft.Json.Linq.JObject.Parse(reader.ReadLine());
                stream.Close();

                thisGameInfo.titleid = (string)jPayload["titleid"];

                strRESTURL = consoleUrl + "getLiveInfo";
                stream = client.OpenRead(strRESTURL);
                reader = new System.IO.StreamReader(stream);

                jPayload = Newtonsoft.Json.Linq.JObject.Parse(reader.ReadLine());
                stream.Close();

                thisGameInfo.title = (string)jPayload["fulltitle"];
            }
            catch {

            }

            


            // These requests run outside any try, so a network error here escapes getInfo even
            // after the fields above were filled.
            string url = consoleUrl + "getGameInfo";
            using (System.Net.WebClient wc = new System.Net.WebClient()) {
                wc.DownloadString(url);
            }

            url = consoleUrl + "getProfileInfo";
            using (System.Net.WebClient wc = new System.Net.WebClient()) {
                wc.DownloadString(url);

            }

            url = consoleUrl + "getLiveInfo";
            using (System.Net.WebClient wc = new System.Net.WebClient()) {
                wc.DownloadString(url);

            }

            return thisGameInfo;
        }

        /// <summary>
        /// Writes chosen values from the page to the console output, picking elements by their
        /// data-name attribute; nothing is returned or stored.
        /// </summary>
        public static void getInfoHTML(String html) {
            var doc = new HtmlAgilityPack.HtmlDocument();

            doc.LoadHtml(html);


            // Single throws unless exactly one body element is found.
            HtmlNode body = doc.DocumentNode.SelectNodes("//body").Single();


            // An XPath starting with // searches the whole document, not only below body. Elements
            // without data-name yield a null header and fall to default. With no div at all,
            // SelectNodes returns null and this loop throws.
            foreach (var div in body.SelectNodes("//div")) {
                string header = div.Attributes["data-name"] != null ? div.Attributes["data-name"].Value : null;
                switch (header) {
                    case "liveinfo.fulltitle":
                        Console.WriteLine("Title: " + div.InnerText);
                        break;
                    case "liveinfo.images.boxart.large":
                        Console.WriteLine("Image: " + div.InnerText);
                        break;
                    default:
                        break;
                }
            }

            // The same matching is applied to span elements, again across the whole document.
            foreach (var span in body.SelectNodes("//span")) {
                string header = span.Attributes["data-name"] != null ? span.Attributes["data-name"].Value : null;
                switch (header) {
                    case "gameinfo.titleid":
                        Console.WriteLine("TitleID: " + span.InnerText);
                        break;
                    case "gameinfo.resolution.width":
                        Console.WriteLine("width: " + span.InnerText);
                        break;
                    case "gameinfo.resolution.height":
                        Console.WriteLine("height: " + span.InnerText);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Returns the matches found. Any failure in the request or the parse, including a null
        /// title, is caught, and the list gathered so far is returned, which may be empty.
        /// </summary>
        public static List<gameData> getGamesByCriteria(String title, String platform, DateTime? releaseDate) {
            List<gameData> games = new List<gameData>();

            try {
                // Spaces in the title become %20, e.g. "Halo 3" is sent as "Halo%203".
                string url = gamesDbUrl + "GetGamesList.php?name=" + title.Replace(" ", "%20");

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(url);

                System.Xml.XmlNodeList nodes = doc.SelectNodes("/Data/Game");
                foreach (System.Xml.XmlNode node in nodes) {
                    gameData game = new gameData();

                    try {
                        // Each element is read in its own try, so a game missing one element still
                        // yields an entry with that property null.
                        game.thegamedbid = "gb" + node.SelectSingleNode("id").InnerText;
                    }
                    catch {

                    }

                    try {
                        game.title = node.SelectSingleNode("GameTitle").InnerText;
                    }
                    catch {

                    }

                    try {
                        game.platform = node.SelectSingleNode("Platform").InnerText;
                    }
                    catch {

                    }

                    try {
                        // The date is parsed with the invariant culture. On failure releaseDate
                        // keeps its default, which drops the entry whenever a date filter is
                        // given.
                        game.releaseDate = System.Convert.ToDateTime(node.SelectSingleNode("ReleaseDate").InnerText, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch {

                    }
                    try {
                        // A requested date must equal the parsed value exactly, time of day
                        // included. continue skips both the platform check and the Add.
                        if (releaseDate.HasValue && game.releaseDate != releaseDate) {
                            continue;
                        }

                        // A null or empty platform accepts every entry. Otherwise the comparison
                        // is exact and case-sensitive.
                        if (string.IsNullOrEmpty(platform) || game.platform == platform) {
                            games.Add(game);
                        }
                    }
                    catch {

                    }




                }
            }
            catch {

            }

            return games;
        }

        /// <summary>
        /// The request and the read of baseImgUrl run outside any try, so a network error or a
        /// response without that element throws to the caller. Every later field has its own try,
        /// so a missing element leaves only that property unset.
        /// </summary>
        public static gameData getGameDataByID(int gameID) {
            gameData game = new gameData();

            string url = gamesDbUrl + "GetGame.php?id=" + gameID;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            doc.Load(url);

            System.Xml.XmlNode baseImgUrl = doc.SelectSingleNode("/Data/baseImgUrl");
            String baseurl = baseImgUrl.InnerText;
            Console.WriteLine("base " + baseurl);

            try {
                game.esrb = doc.SelectSingleNode("/Data/Game/ESRB").InnerText;
            }
            catch {

            }
            try {
                game.platform = doc.SelectSingleNode("/Data/Game/Platform").InnerText;
            }
            catch {

            }
            try {
                game.publisher = doc.SelectSingleNode("/Data/Game/Publisher").InnerText;
            }
            catch {

            }
            try {
                game.developer = doc.SelectSingleNode("/Data/Game/Developer").InnerText;
            }
            catch {

            }
            try {
                game.title = doc.SelectSingleNode("/Data/Game/GameTitle").InnerText;
            }
            catch {

            }
            try {
                // The API writes a decimal point whatever the locale, so parsing uses the invariant
                // culture.
                game.rating = Convert.ToDouble(doc.SelectSingleNode("/Data/Game/Rating").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch {

            }
            try {
                game.trailer = doc.SelectSingleNode("/Data/Game/Youtube").InnerText;
            }
            catch {

            }
            try {
                game.thegamedbid = "gb" + doc.SelectSingleNode("/Data/Game/id").InnerText;
            }
            catch {

            }
            // Image paths in the response are joined to baseImgUrl by plain concatenation; the
            // front boxart is picked by its side attribute.
            try {
                game.coverURL = baseurl + doc.SelectSingleNode("/Data/Game/Images/boxart[@side='front']").InnerText;
            }
            catch {

            }
            try {
                game.bannerURL = baseurl + doc.SelectSingleNode("/Data/Game/Images/banner").InnerText;
            }
            catch {

            }
            try {
                game.fanartURL = baseurl + doc.SelectSingleNode("/Data/Game/Images/fanart/original").InnerText;
            }
            catch {

            }

            return game;
        }

    }
}
