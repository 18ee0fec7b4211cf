// Stand-in for the GiantBomb.Api package, which no registry here serves: a small HTTP client for
// the GiantBomb API, written from its callers in src/giantBomb.cs, with only the members they call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GiantBomb.Api.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace GiantBomb.Api {
    public class GiantBombRestClient {
        public static string BaseUrl = "https://www.giantbomb.com/api/";

        private static readonly HttpClient http = new HttpClient();
        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() }
        });
        private readonly string apiKey;

        public GiantBombRestClient(string apiKey) {
            this.apiKey = apiKey;
        }

        public Game GetGame(int id) {
            return toGame(request("game/" + id + "/", ""));
        }

        public IEnumerable<Game> SearchForGames(string query) {
            return request("search/", "&resources=game&query=" + Uri.EscapeDataString(query)).Select(toGame).ToList();
        }

        /// <summary>
        /// Answers the results of a call; a status_code other than 1 throws with the API's error.
        /// </summary>
        private JToken request(string path, string query) {
            string url = BaseUrl + path + "?api_key=" + Uri.EscapeDataString(apiKey) + "&format=json" + query;
            JObject answer = JObject.Parse(http.GetStringAsync(url).GetAwaiter().GetResult());
            if ((int)answer["status_code"] != 1) {
                throw new InvalidOperationException("GiantBomb API: " + answer["error"]);
            }
            return answer["results"];
        }

        private static Game toGame(JToken result) {
            Game game = result.ToObject<Game>(serializer);
            // Kept as the raw JSON text, out of which callers cut the "ESRB: ..." rating.
            game.OriginalGameRating = result["original_game_rating"]?.ToString(Formatting.None);
            return game;
        }
    }
}

namespace GiantBomb.Api.Model {
    public class Game {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Deck { get; set; }
        public Image Image { get; set; }
        public List<Image> Images { get; set; }
        public List<Platform> Platforms { get; set; }
        public List<Company> Developers { get; set; }
        public List<Company> Publishers { get; set; }
        public DateTime? OriginalReleaseDate { get; set; }
        [JsonIgnore]
        public string OriginalGameRating { get; set; }
    }

    public class Image {
        public string SuperUrl { get; set; }
        public string ThumbUrl { get; set; }
    }

    public class Platform {
        public string Name { get; set; }
    }

    public class Company {
        public string Name { get; set; }
    }
}
