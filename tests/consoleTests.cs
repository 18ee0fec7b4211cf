/*
 * Checks the console lookups against the pages the server serves under console/, through the
 * consoleUrl that the standIn fixture sets. getInfo must return the title ID and title.
 * getInfoHTML must print one "Name: value" line per field it finds, in the order shown.
 */
using System.Net.Http;
using xbox360MediaInterface;
using Xunit;

[Collection("stand-in")]
public class consoleTests {
    [Fact]
    public void getInfoReturnsWhatTheConsoleServes() {
        gameData game = FreeStyleParser.getInfo();

        Assert.Equal("4D5307E6", game.titleid);
        Assert.Equal("Halo 3", game.title);
    }

    [Fact]
    public void getInfoHTMLPrintsTheFieldsThePageHolds() {
        string page = new HttpClient().GetStringAsync(FreeStyleParser.consoleUrl).Result;
        Assert.Equal(new[] {
            "Title: Halo 3", "Image: http://download.xbox.com/content/images/4d5307e6/boxartlg.jpg",
            "TitleID: 4D5307E6", "width: 1280", "height: 720"
        }, standIn.printed(() => FreeStyleParser.getInfoHTML(page)));

        // Only two elements carry a data-name, and the plain div is unnamed. Fields the page lacks
        // must therefore print nothing, and unnamed elements are skipped.
        string partial = "<html><body><div data-name=\"liveinfo.fulltitle\">Gears of War</div><div>News</div>"
            + "<span data-name=\"gameinfo.titleid\">4D5307DC</span></body></html>";
        Assert.Equal(new[] { "Title: Gears of War", "TitleID: 4D5307DC" }, standIn.printed(() => FreeStyleParser.getInfoHTML(partial)));
    }
}
