/*
 * Checks that the logo scene hands over to the title and that the first start grants Gem, Crystal
 * and a song count. The grant happens once: a changed Gem value survives a second start.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoReachesTitleAndGrantsTheFirstRunOnce()
    {
        var play = new Play().Run("wait 1.5");
        Assert.Contains("scene: Logo\nscene: TitleScreen", play.Output);
        Assert.Equal(100, play.Prefs("Gem").GetInt32());
        Assert.Equal(200, play.Prefs("Crystal").GetInt32());
        Assert.Equal(5, play.Prefs("G_SongCount").GetInt32());

        play.SetPref("Gem", 42);
        play.Run("wait 1.5");
        Assert.Equal(42, play.Prefs("Gem").GetInt32());
    }
}
