/*
 * Pairs a profile's online status text with its matched game.
 */
using HtmlAgilityPack;
using xbox360MediaInterface;

namespace xbox360MediaInterface {

    public class xboxLiveData {
        public string onlineStatus { get; set; }
        public gameData game { get; set; }
    }
}
