/*
 * Starts StandInServer over the data folder beside the program and wires every static setting of
 * xbox360MediaInterface to its address before any lookup runs, since each lookup reads those
 * settings. Each result then goes through show, which prints it as indented JSON. getInfoHTML is
 * the exception: it prints its own lines.
 */
using System;
using System.IO;
using System.Net.Http;
using Newtonsoft.Json;
using Stubs;
using xbox360MediaInterface;

/// <summary>
/// The library's start: runs the stand-in server from stubs/, points the settings at it, then
/// calls each public lookup once and prints what comes back.
/// </summary>
public class exampleProgram {
    public static void Main() {
        string url = StandInServer.Start(Path.Combine(AppContext.BaseDirectory, "data"));
        // The server routes on the first path segment. Each service therefore gets its own segment
        // here, and the trailing slash keeps the lookups' paths below it.
        FreeStyleParser.consoleUrl = url + "console/";
        FreeStyleParser.gamesDbUrl = url + "gamesdb/";
        xboxLive.profileUrl = url + "xboxlive/";
        // GiantBomb calls succeed only when this key equals the api_key in the server's
        // giantbomb.json. Any other key gets status 100, "Invalid API Key".
        giantBomb.apiKey = "stand-in-key";

        show("FreeStyleParser.getInfo", FreeStyleParser.getInfo());
        Console.WriteLine("FreeStyleParser.getInfoHTML:");
        // getInfoHTML takes page text instead of fetching the page, so the console's index page is
        // fetched here first. .Result blocks until it arrives.
        FreeStyleParser.getInfoHTML(new HttpClient().GetStringAsync(FreeStyleParser.consoleUrl).Result);
        show("FreeStyleParser.getGamesByCriteria", FreeStyleParser.getGamesByCriteria("Halo", "Microsoft Xbox 360", null));
        show("FreeStyleParser.getGameDataByID", FreeStyleParser.getGameDataByID(1));
        show("giantBomb.getGamesByID", giantBomb.getGamesByID(20710));
        show("giantBomb.getGamesByCriteria", giantBomb.getGamesByCriteria("Halo", null, null));
        show("giantBomb.getAlternatePosters", giantBomb.getAlternatePosters(20710));
        show("giantBomb.getGamesDBByID", giantBomb.getGamesDBByID(1));
        show("giantBomb.getGamesDBByCriteria", giantBomb.getGamesDBByCriteria("Halo", "Microsoft Xbox 360"));
        show("xboxLive.getLiveData", xboxLive.getLiveData("Stand In Player"));
    }

    private static void show(string call, object result) {
        Console.WriteLine(call + ": " + JsonConvert.SerializeObject(result, Formatting.Indented));
    }
}
