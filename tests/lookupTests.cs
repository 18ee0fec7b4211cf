/*
 * Checks the FreeStyleParser and giantBomb lookups against the server's TheGamesDB and GiantBomb
 * data, using the URLs and key that the standIn fixture sets. A TheGamesDB game gets the ID prefix
 * "gb" from FreeStyleParser but "gdb" from giantBomb's TheGamesDB lookups. A GiantBomb game also
 * gets "gb", followed by its GiantBomb ID. Search tests pin result order, the platform and date
 * filters, and what empty criteria give. One test changes the shared apiKey, so it must restore
 * it: every test in the collection reads that key.
 */
using System;
using System.Linq;
using xbox360MediaInterface;
using Xunit;

[Collection("stand-in")]
public class lookupTests {
    private const string xbox360 = "Microsoft Xbox 360";

    [Fact]
    public void gamesDbSearchKeepsThePlatformAsked() {
        // A lowercase name still finds "Halo 3", since titles are matched ignoring case.
        var games = FreeStyleParser.getGamesByCriteria("halo", xbox360, null);

        Assert.Equal(new[] { "gb1", "gb2" }, games.Select(g => g.thegamedbid));
        Assert.Equal(new[] { "Halo 3", "Halo 3: ODST" }, games.Select(g => g.title));
        Assert.Equal(new DateTime(2007, 9, 25), games[0].releaseDate);
        Assert.All(games, g => Assert.Equal(xbox360, g.platform));
    }

    [Fact]
    public void gamesDbSearchFilters() {
        // Without a platform the search keeps all three Halo titles, one more than the two on Xbox
        // 360.
        Assert.Equal(3, FreeStyleParser.getGamesByCriteria("Halo", null, null).Count);
        Assert.Equal("Halo 3", Assert.Single(FreeStyleParser.getGamesByCriteria("Halo", xbox360, new DateTime(2007, 9, 25))).title);
        // The date filter compares the whole DateTime, so noon on the release day matches nothing.
        // A caller must pass the date at midnight.
        Assert.Empty(FreeStyleParser.getGamesByCriteria("Halo", xbox360, new DateTime(2007, 9, 25, 12, 0, 0)));
        // A null name gives an empty list, neither every title nor an exception.
        Assert.Empty(FreeStyleParser.getGamesByCriteria(null, null, null));
    }

    [Fact]
    public void gamesDbGameByID() {
        gameData game = FreeStyleParser.getGameDataByID(1);

        Assert.Equal("gb1", game.thegamedbid);
        Assert.Equal("Halo 3", game.title);
        Assert.Equal(xbox360, game.platform);
        Assert.Equal("M - Mature", game.esrb);
        Assert.Equal("Microsoft Game Studios", game.publisher);
        Assert.Equal("Bungie", game.developer);
        Assert.Equal(9.1, game.rating);
        Assert.Equal("http://www.youtube.com/watch?v=halo3", game.trailer);
        Assert.Equal("http://thegamesdb.net/banners/boxart/original/front/1-1.jpg", game.coverURL);
        Assert.Equal("http://thegamesdb.net/banners/graphical/1-g.jpg", game.bannerURL);
        Assert.Equal("http://thegamesdb.net/banners/fanart/original/1-1.jpg", game.fanartURL);
    }

    [Fact]
    public void giantBombGameByID() {
        gameData game = giantBomb.getGamesByID(20710);

        // The ID joins "gb" and the GiantBomb ID, so 20710 becomes "gb20710".
        Assert.Equal("gb20710", game.thegamedbid);
        Assert.Equal("Halo 3", game.title);
        // getGamesByID takes the cover from the scale_large image and the thumbnail from
        // scale_avatar. The search test below expects the original-size image as cover instead.
        Assert.Equal("http://gb.test/uploads/scale_large/1/halo3.jpg", game.coverURL);
        Assert.Equal("http://gb.test/uploads/scale_avatar/1/halo3.jpg", game.thumbnailURL);
        Assert.Equal("Xbox 360", game.platform);
        Assert.Equal(new DateTime(2007, 9, 25), game.releaseDate);
        Assert.Equal("Bungie", game.developer);
        Assert.Equal("Microsoft Game Studios", game.publisher);
        Assert.Equal("Master Chief returns to finish the fight.", game.description);
        // Only the "ESRB: M" text is kept, not the rest of the rating object.
        Assert.Equal("ESRB: M", game.esrb);
    }

    [Fact]
    public void giantBombGameWithoutReleaseDateSkipsTheFieldsAfterIt() {
        // Game 24035 has no release date. The platform, which comes before that field, is still
        // filled, but developer and rating, which come after it, stay null.
        gameData game = giantBomb.getGamesByID(24035);

        Assert.Equal("Xbox 360", game.platform);
        Assert.Null(game.developer);
        Assert.Null(game.esrb);
        // The server answers status 101 for an unknown ID, and GiantBombRestClient throws
        // InvalidOperationException for any status other than 1. getGamesByID lets that exception
        // through.
        Assert.Throws<InvalidOperationException>(() => giantBomb.getGamesByID(1));
    }

    [Fact]
    public void giantBombSearch() {
        var games = giantBomb.getGamesByCriteria("halo 3", null, null);

        Assert.Equal(new[] { "gb20710", "gb24035" }, games.Select(g => g.thegamedbid));
        Assert.Equal("http://gb.test/uploads/original/1/halo3.jpg", games[0].coverURL);
        Assert.Equal("Bungie", games[0].developer);
        // Only 20710 carries the date asked for, so 24035 drops out of the same search.
        Assert.Equal("gb20710", Assert.Single(giantBomb.getGamesByCriteria("halo 3", null, new DateTime(2007, 9, 25))).thegamedbid);
        // GiantBomb names the platform "Xbox 360", not TheGamesDB's "Microsoft Xbox 360". Only
        // that name keeps both hits, while "PC" keeps none.
        Assert.Equal(2, giantBomb.getGamesByCriteria("halo 3", "Xbox 360", null).Count);
        Assert.Empty(giantBomb.getGamesByCriteria("halo 3", "PC", null));
    }

    [Fact]
    public void giantBombPostersAreTinyAndNeedAValidKey() {
        // Posters are the scale_tiny versions of the game's image list, in list order.
        Assert.Equal(new[] { "http://gb.test/uploads/scale_tiny/1/shot1.jpg", "http://gb.test/uploads/scale_tiny/1/shot2.jpg" },
            giantBomb.getAlternatePosters(20710));
        try {
            // With a wrong key the server answers status 100, and getAlternatePosters must give an
            // empty list rather than throw.
            giantBomb.apiKey = "wrong-key";
            Assert.Empty(giantBomb.getAlternatePosters(20710));
        }
        finally {
            // apiKey is static and shared by the whole collection, so it is reset even when the
            // assertion fails.
            giantBomb.apiKey = standIn.apiKey;
        }
    }

    [Fact]
    public void gamesDbApiGameByID() {
        gameData game = giantBomb.getGamesDBByID(1);

        // For the same TheGamesDB game 1, this lookup gives "gdb1" where FreeStyleParser gives
        // "gb1".
        Assert.Equal("gdb1", game.thegamedbid);
        Assert.Equal("Halo 3", game.title);
        Assert.Equal("http://thegamesdb.net/banners/boxart/original/front/1-1.jpg", game.coverURL);
        // fanartURL prefers a screenshot. The next test shows fan art is used only when the game
        // has none.
        Assert.Equal("http://thegamesdb.net/banners/screenshots/1-1.jpg", game.fanartURL);
        Assert.Equal("http://thegamesdb.net/banners/clearlogo/1.png", game.clearartURL);
        Assert.Equal(xbox360, game.platform);
        Assert.Equal(new DateTime(2007, 9, 25), game.releaseDate);
        Assert.Equal("Bungie", game.developer);
        Assert.Equal("Microsoft Game Studios", game.publisher);
        Assert.Equal("Master Chief returns to finish the fight.", game.description);
        Assert.Equal("M - Mature", game.esrb);
        Assert.Equal("http://www.youtube.com/watch?v=halo3", game.trailer);
    }

    [Fact]
    public void gamesDbApiFallsBackToFanArtWithoutAScreenshot() {
        gameData game = giantBomb.getGamesDBByID(2);

        Assert.Equal("http://thegamesdb.net/banners/fanart/original/2-1.jpg", game.fanartURL);
        Assert.Null(game.clearartURL);
        Assert.Equal("M - Mature", game.esrb);
    }

    [Fact]
    public void gamesDbApiSearchFetchesEachHit() {
        var games = giantBomb.getGamesDBByCriteria("Halo", xbox360);

        Assert.Equal(new[] { "gdb1", "gdb2" }, games.Select(g => g.thegamedbid));
        Assert.Equal("http://thegamesdb.net/banners/boxart/thumb/original/front/2-1.jpg", games[1].thumbnailURL);
        // GamesDB.GetGames answers only IDs, so a filled developer shows each hit was fetched in
        // full with GetGame.
        Assert.Equal("Bungie", games[1].developer);
        // Without a platform all three Halo entries are fetched.
        Assert.Equal(3, giantBomb.getGamesDBByCriteria("Halo", null).Count);
    }
}
