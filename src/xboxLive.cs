/*
 * Downloads a gamertag's profile XML and keeps its online status. From the status it derives the
 * title being played, looks that title up through FreeStyleParser's Xbox 360 search, and stores
 * the chosen gameData. Any failure is caught and returns whatever was filled so far.
 */
using System;
using HtmlAgilityPack;
using xbox360MediaInterface;

namespace xbox360MediaInterface {
    public class xboxLive {
        /// <summary>
        /// Base address of the Xbox Live profile API; the gamertag is appended to it.
        /// </summary>
        public static string profileUrl = "https://xboxapi.com/xml/profile/";

        public static xboxLiveData getLiveData(string liveProfile) {
            xboxLiveData liveData = new xboxLiveData();

            try {
                string url = profileUrl + liveProfile;

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(url);

                System.Xml.XmlNode statusNode = doc.SelectSingleNode("Data/Player/Status/Online_Status");
                string onlineStatus = statusNode.InnerText;
                liveData.onlineStatus = onlineStatus;

                // "Online playing Halo 3 - Campaign" becomes " halo 3 " after lowercasing,
                // removing the prefix and cutting at the first '-'. A status without '-' makes
                // Remove throw, so game stays null. With several results, the last one whose title
                // appears in that text wins.
                string title = onlineStatus.ToLower().Replace("online playing", "");
                title = title.Remove(title.IndexOf('-'));

                gameData game = new gameData();

                var games = FreeStyleParser.getGamesByCriteria(title, "Microsoft Xbox 360", null);
                if (games.Count == 1) {
                    game = games[0];
                }
                else {
                    foreach (gameData g in games) {
                        if (title.ToLower().Contains(g.title.ToLower())) {
                            game = g;
                        }
                    }
                }
                liveData.game = game;
                Console.WriteLine("playing " + game.title);


            }
            catch {

            }

            return liveData;
        }
    }
}
