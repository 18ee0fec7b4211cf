// Stand-in for the TheGamesDBAPI package, which no registry here serves: a small client for
// TheGamesDB's XML API, written from its callers in src/giantBomb.cs, with only the members they call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace TheGamesDBAPI {
    public class GamesDB {
        public static string BaseUrl = "http://thegamesdb.net/api/";

        /// <summary>
        /// Throws when the API answers no game for the id.
        /// </summary>
        public static Game GetGame(int id) {
            XElement game = XElement.Load(BaseUrl + "GetGame.php?id=" + id).Element("Game")
                ?? throw new KeyNotFoundException("TheGamesDB has no game " + id);
            XElement images = game.Element("Images") ?? new XElement("Images");
            XElement front = images.Elements("boxart").FirstOrDefault(b => (string)b.Attribute("side") == "front");
            XElement logo = images.Element("clearlogo");
            return new Game {
                ID = (int)game.Element("id"),
                Title = (string)game.Element("GameTitle"),
                Platform = (string)game.Element("Platform"),
                ReleaseDate = (string)game.Element("ReleaseDate"),
                Developer = (string)game.Element("Developer"),
                Publisher = (string)game.Element("Publisher"),
                Overview = (string)game.Element("Overview"),
                ESRB = (string)game.Element("ESRB"),
                YouTube = (string)game.Element("Youtube"),
                Images = new GameImages {
                    BoxartFront = front == null ? null : new GameImage { Path = front.Value, Thumb = (string)front.Attribute("thumb") },
                    Screenshots = originals(images, "screenshot"),
                    Fanart = originals(images, "fanart"),
                    ClearLogo = logo == null ? null : new GameImage { Path = logo.Value }
                }
            };
        }

        public static IEnumerable<GameSearchResult> GetGames(string name, string platform) {
            string url = BaseUrl + "GetGamesList.php?name=" + Uri.EscapeDataString(name) + "&platform=" + Uri.EscapeDataString(platform);
            return XElement.Load(url).Elements("Game").Select(g => new GameSearchResult { ID = (int)g.Element("id") }).ToList();
        }

        private static List<GameImage> originals(XElement images, string kind) {
            return images.Elements(kind).Select(i => new GameImage { Path = (string)i.Element("original") }).ToList();
        }
    }

    public class Game {
        public int ID { get; set; }
        public string Title { get; set; }
        public string Platform { get; set; }
        public string ReleaseDate { get; set; }
        public string Developer { get; set; }
        public string Publisher { get; set; }
        public string Overview { get; set; }
        public string ESRB { get; set; }
        public string YouTube { get; set; }
        public GameImages Images { get; set; }
    }

    public class GameImages {
        public GameImage BoxartFront { get; set; }
        public List<GameImage> Screenshots { get; set; }
        public List<GameImage> Fanart { get; set; }
        public GameImage ClearLogo { get; set; }
    }

    public class GameImage {
        public string Path { get; set; }
        public string Thumb { get; set; }
    }

    public class GameSearchResult {
        public int ID { get; set; }
    }
}
