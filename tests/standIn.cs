using System;
using System.IO;
using Stubs;
using xbox360MediaInterface;
using Xunit;

/// <summary>
/// Starts the stand-in server once and points every setting at it. The tests share the static
/// settings and Console.Out, so they all run in this one collection, one at a time.
/// </summary>
public class standIn {
    public const string apiKey = "stand-in-key";

    public standIn() {
        string url = StandInServer.Start(Path.Combine(AppContext.BaseDirectory, "data"));
        FreeStyleParser.consoleUrl = url + "console/";
        FreeStyleParser.gamesDbUrl = url + "gamesdb/";
        xboxLive.profileUrl = url + "xboxlive/";
        giantBomb.apiKey = apiKey;
    }

    /// <summary>
    /// The lines that a call prints on standard output.
    /// </summary>
    public static string[] printed(Action call) {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try {
            call();
        }
        finally {
            Console.SetOut(console);
        }
        return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
    }
}

[CollectionDefinition("stand-in")]
public class standInCollection : ICollectionFixture<standIn> {
}
