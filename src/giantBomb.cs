/*
 * Maps game records from the Giant Bomb API client and the TheGamesDBAPI library into gameData. It
 * offers lookup by id, search by title with filters, and a list of alternate poster images. Giant
 * Bomb ids are stored with the prefix "gb" and TheGamesDB ids with "gdb". Assignments are grouped
 * into try blocks, and an exception stops its block, so the fields after the failing one stay
 * unset. The first fetch in each method runs outside any try, except in getAlternatePosters, and
 * can throw to the caller.
 */
using System;
using System.Collections.Generic;
using GiantBomb.Api;
using GiantBomb.Api.Model;
using HtmlAgilityPack;
using TheGamesDBAPI;

namespace xbox360MediaInterface {
    public class giantBomb {
        /// <summary>
        /// Root for TheGamesDB image paths. Each path has its leading slashes trimmed before
        /// appending, so the join has a single slash.
        /// </summary>
        private static string baseGamesDbUrl = "http://thegamesdb.net/banners/";
        /// <summary>
        /// Every GiantBombRestClient created in this class gets this key.
        /// </summary>
        public static string apiKey = "YOUR_GIANTBOMB_API_KEY";

        public static gameData getGamesByID(int gameID) {
            GiantBombRestClient client = new GiantBombRestClient(apiKey);

            var game = client.GetGame(gameID);

            gameData data = new gameData();
            try {
                data.thegamedbid = "gb" + game.Id;
            }
            catch {

            }
            try {
                data.title = game.Name;
                // If game.Image is null, title is already set but both image URLs stay null.
                data.coverURL = game.Image.SuperUrl;
                data.thumbnailURL = game.Image.ThumbUrl;
            }
            catch {

            }
            try {
                data.platform = game.Platforms.Count > 0 ? game.Platforms[0].Name : "";
                // .Value throws when the release date is missing. That also leaves developer,
                // publisher, description and esrb unset.
                data.releaseDate = game.OriginalReleaseDate.Value;
                data.developer = game.Developers.Count > 0 ? game.Developers[0].Name : "";
                data.publisher = game.Publishers.Count > 0 ? game.Publishers[0].Name : "";
                data.description = game.Deck;

                // Extracts the text from "ESRB:" up to the next double quote. For `ESRB: M"` this
                // gives "ESRB: M". Without "ESRB:" the start index is -1 and the IndexOf call
                // throws. Without a closing quote the length is negative and Substring throws. In
                // both cases esrb stays null.
                int startIndex = game.OriginalGameRating.IndexOf("ESRB:");
                int lastquote = game.OriginalGameRating.IndexOf('"', startIndex);
                int length = lastquote - startIndex;
                data.esrb = game.OriginalGameRating.Substring(startIndex, length);
                Console.WriteLine(data.esrb);
            }
            catch {

            }
           
            return data;
        }

        public static List<gameData> getGamesByCriteria(String title, String platform, DateTime? releaseDate) {
            List<gameData> games = new List<gameData>();

            GiantBombRestClient client = new GiantBombRestClient(apiKey);
          
            var gbGames = client.SearchForGames(title);

            foreach (GiantBomb.Api.Model.Game game in gbGames) {

                gameData data = new gameData();
                try {
                    data.thegamedbid = "gb" + game.Id;
                }
                catch {

                }
                try {
                    data.title = game.Name;
                    // Swaps the /scale_large/ path segment for /original/; URLs without that
                    // segment are unchanged.
                    data.coverURL = game.Image.SuperUrl.Replace("/scale_large/", "/original/");                    
                    data.thumbnailURL = game.Image.ThumbUrl;
                }
                catch {

                }
                try {
                    // A missing date leaves releaseDate at its default and developer unset. Such
                    // an entry is then dropped by any date filter.
                    data.releaseDate = game.OriginalReleaseDate.Value;
                    data.developer = game.Developers.Count > 0 ? game.Developers[0].Name : "";
                }
                catch {

                }

                try {
                    // Add comes last in this block, so any exception here drops the entry. One
                    // case is a null Platforms list when a platform filter is given.
                    if (releaseDate.HasValue && data.releaseDate != releaseDate) {
                        continue;
                    }

                    // A null or empty platform accepts every entry. Otherwise one of the game's
                    // platforms must match exactly.
                    if (!string.IsNullOrEmpty(platform) && !game.Platforms.Exists(p => p.Name == platform)) {
                        continue;
                    }

                    games.Add(data);

                }
                catch {

                }


            }
            

            return games;
        }

        /// <summary>
        /// Returns every image of the game with /scale_large/ rewritten to /scale_tiny/. Any
        /// failure, including the fetch, returns the URLs collected so far, possibly none.
        /// </summary>
        public static List<string> getAlternatePosters(int gameID) {
            List<string> posters = new List<string>();
            GiantBombRestClient client = new GiantBombRestClient(apiKey);
            try {
                var game = client.GetGame(gameID);

                var images = game.Images;

                foreach (GiantBomb.Api.Model.Image image in images) {
                    posters.Add(image.SuperUrl.Replace("/scale_large/", "/scale_tiny/"));
                }
            }
            catch (Exception ) {

            }
     

            return posters;
        }

        public static gameData getGamesDBByID(int gameID) {

            TheGamesDBAPI.Game game = TheGamesDBAPI.GamesDB.GetGame(gameID);           

            gameData data = new gameData();
            try {
                data.thegamedbid = "gdb" + game.ID;
            }
            catch {

            }
            try {
                data.title = game.Title;
                // The thumbnail reuses the full boxart path here, unlike the search method, which
                // uses the boxart's Thumb.
                data.coverURL = baseGamesDbUrl + game.Images.BoxartFront.Path.TrimStart('/');
                data.thumbnailURL = data.coverURL;
                // Fanart comes from the first screenshot if there is one, otherwise the first
                // fanart image, otherwise it stays null.
                if (game.Images.Screenshots.Count > 0) {
                    data.fanartURL = baseGamesDbUrl + game.Images.Screenshots[0].Path.TrimStart('/');
                }
                else if (game.Images.Fanart.Count > 0) {
                    data.fanartURL = baseGamesDbUrl + game.Images.Fanart[0].Path.TrimStart('/');
                } 
                // Set last in its block, so a missing clear logo loses none of the fields assigned
                // before it.
                data.clearartURL = baseGamesDbUrl + game.Images.ClearLogo.Path.TrimStart('/'); 

            }
            catch {

            }
            try {
                data.platform = game.Platform;
                // Platform is assigned before the parse. If the parse fails, developer, publisher,
                // description, esrb and trailer stay unset.
                data.releaseDate = DateTime.Parse(game.ReleaseDate, System.Globalization.CultureInfo.InvariantCulture);
                data.developer = game.Developer;
                data.publisher = game.Publisher;
                data.description = game.Overview;
                data.esrb = game.ESRB;
                data.trailer = game.YouTube;
            }
            catch {

            }

            return data;
        }

        /// <summary>
        /// Searches TheGamesDB, then sends one more request per hit to load its full record. There
        /// is no date filter, and every hit is added.
        /// </summary>
        public static List<gameData> getGamesDBByCriteria(string title, string platform) {
            List<gameData> games = new List<gameData>();

            // The library receives an empty string instead of null.
            if (platform == null) platform = "";

            var gamesDBGames = TheGamesDBAPI.GamesDB.GetGames(title, platform);

            foreach (GameSearchResult game in gamesDBGames) {

                gameData data = new gameData();
                TheGamesDBAPI.Game fullGame = new TheGamesDBAPI.Game();
                try {
                    // If this fetch fails, fullGame stays the freshly constructed Game and the
                    // message is printed. The entry is still added, with only the fields the later
                    // blocks could read.
                    fullGame = TheGamesDBAPI.GamesDB.GetGame(game.ID);
                    data.thegamedbid = "gdb" + fullGame.ID;
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error getting game data: " + e.Message);
                }
                try {
                    data.title = fullGame.Title;
                    data.coverURL = baseGamesDbUrl + fullGame.Images.BoxartFront.Path.TrimStart('/');
                    data.thumbnailURL = baseGamesDbUrl + fullGame.Images.BoxartFront.Thumb.TrimStart('/');
                    if (fullGame.Images.Screenshots.Count > 0) {
                        data.fanartURL = baseGamesDbUrl + fullGame.Images.Screenshots[0].Path.TrimStart('/');
                    }
                    else if (fullGame.Images.Fanart.Count > 0) {
                        data.fanartURL = baseGamesDbUrl + fullGame.Images.Fanart[0].Path.TrimStart('/');
                    }

                }
                catch {

                }
                try {
                    data.releaseDate = DateTime.Parse(fullGame.ReleaseDate, System.Globalization.CultureInfo.InvariantCulture);
                    data.developer = fullGame.Developer;
                }
                catch {

                }

                try {
                    games.Add(data);

                }
                catch {

                }


            }


            return games;
        }


    }
}
