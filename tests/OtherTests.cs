/*
 * Checks ad calls across two runs, a round trip through the best-time store, and that a mistyped
 * command or a press on a button not on screen returns an error line above the unchanged screen.
 */
using System;
using Xunit;

public class OtherTests : Play
{
    [Fact]
    public void AdsShowWhereTheGameAsksAndNoInterstitialAfterANewRunBegan()
    {
        Launch("Tutorial=1");
        Do("tap", "wait 0.2");
        Crash();
        Do("press Restart", "wait 2");
        Assert.Equal(1, Printed("ad: banner shown"));
        Assert.Equal(1, Printed("ad: interstitial shown"));
        // The banner hides once a run starts. After the second Restart no interstitial shows,
        // because a tap began a run before the two seconds passed.
        Do("tap", "wait 0.2");
        Assert.Equal(1, Printed("ad: banner hidden"));
        Crash();
        Do("press Restart", "tap", "wait 2");
        Assert.Equal(1, Printed("ad: interstitial shown"));
    }

    [Fact]
    public void TheBestTimeStoreWritesAndReadsBackRowOne()
    {
        Database.UpdateDB(12.5f);
        Assert.Equal(12.5f, Database.ReadDB());
    }

    [Fact]
    public void AMistypedCommandOrAHiddenButtonIsRefusedAndChangesNothing()
    {
        string screen = Launch("Tutorial=1");
        Assert.Equal("unknown command: fly" + Environment.NewLine + screen, Do("fly"));
        Assert.Equal("not shown: press PauseButton" + Environment.NewLine + screen, Do("press PauseButton"));
        Assert.Equal("not shown: music off" + Environment.NewLine + screen, Do("music off"));
    }
}
