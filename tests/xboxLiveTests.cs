/*
 * Checks xboxLive.getLiveData against the server's profile data. A known gamertag must print one
 * "playing" line and fill the online status and the game, linked to "gb1". An unknown gamertag
 * leaves both null without throwing.
 */
using xbox360MediaInterface;
using Xunit;

[Collection("stand-in")]
public class xboxLiveTests {
    [Fact]
    public void getLiveDataFindsTheGameBeingPlayed() {
        xboxLiveData live = null;

        Assert.Equal(new[] { "playing Halo 3" }, standIn.printed(() => live = xboxLive.getLiveData("Stand In Player")));
        Assert.Equal("Online playing Halo 3 - Campaign", live.onlineStatus);
        Assert.Equal("Halo 3", live.game.title);
        Assert.Equal("gb1", live.game.thegamedbid);
    }

    [Fact]
    public void getLiveDataForAnUnknownGamertagSetsNothing() {
        xboxLiveData live = xboxLive.getLiveData("Nobody Here");

        Assert.Null(live.onlineStatus);
        Assert.Null(live.game);
    }
}
