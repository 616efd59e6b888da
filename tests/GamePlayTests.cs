/*
 * Drives the game through the Play helpers as a player would, one scenario per test. Each test
 * starts with Launch, usually with the tutorial already marked done. It then sends text commands
 * such as tap, wait, press and show through Do. It checks the returned screen text, the printed
 * sound and ad lines, saved PlayerPrefs and the game's static state. Launch clears static fields
 * but keeps saved values, so a test can launch again to check what outlives a restart. Some tests
 * move the car, coins or police directly, or turn off the car's collider, to set up a case within
 * a few simulated seconds.
 */
using System;
using Example;
using UnityEngine;
using Xunit;

public class GamePlayTests : Play
{
    /// <summary>
    /// Saved value that marks the tutorial as done, so a launch opens the main menu instead of the
    /// tutorial.
    /// </summary>
    const string Played = "Tutorial=1";

    [Fact]
    public void TutorialRunsOnFirstStartAndIsThenSavedAsDone()
    {
        Assert.Equal(" panels: Tutorial ", Panels(Launch()));
        Do("tap");
        Assert.Contains("\"Tap the screen to rotate\"", Do("wait 2.1"));
        // While the first tutorial message shows, the car must stand still: its position after
        // half a second equals the one before.
        Vector3 stopped = Car.position;
        Do("wait 0.5");
        Assert.Equal(stopped, Car.position);
        Assert.Contains("\"Tap again\"", Do("tap"));
        // No coin is active until the tutorial's coin step begins.
        Assert.Empty(Active(Game.Manager.Coins));
        Assert.Contains("\"Catch the coin!\"", Do("wait 3.1"));
        Catch();
        Assert.Contains("\"Excellent!\"", Do("show"));
        Assert.Contains("\"Avoid police cars\"", Do("wait 2.1"));
        Assert.Equal(3, Active(Game.Manager.Enemies).Length);
        // With the collider off, the three police cars cannot end the run, so after five seconds
        // the tutorial has finished and no panel is left. The collider is turned back on so Crash
        // can hit.
        Game.Manager.Player.GetComponent<Collider>().enabled = false;
        Assert.Equal(" panels: ", Panels(Do("wait 5")));
        Game.Manager.Player.GetComponent<Collider>().enabled = true;
        Crash();
        Do("wait 1");
        // The crash after the tutorial saves it as done, so the next launch opens MenuGame.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(" panels: MenuGame ", Panels(Launch()));
    }

    [Fact]
    public void TapStartsARunThatCountsItsTimeAndAllowsMorePoliceInTime()
    {
        Launch(Played);
        Do("tap");
        string screen = Do("wait 1");
        Assert.Equal(" panels: InGame ", Panels(screen));
        Assert.Contains("Score \"0.98\"", screen);
        // The collider is off so the run lasts the ten seconds; by then a fourth police car is
        // active.
        Game.Manager.Player.GetComponent<Collider>().enabled = false;
        Assert.Equal(3, Active(Game.Manager.Enemies).Length);
        Do("wait 10");
        Assert.Equal(4, Active(Game.Manager.Enemies).Length);
    }

    [Fact]
    public void OnlySpaceOrATapInTheBottomRightQuarterStartsARun()
    {
        Launch(Played);
        // A swipe leaves the menu up, and a tap while the settings panel is open starts nothing;
        // only space, after closing it, does.
        Assert.Contains("MenuGame", Do("swipe 0"));
        Do("press PressSettingButton", "tap");
        Assert.False(GameManager.Playing);
        Do("press PressCloseSettings", "space");
        Assert.True(GameManager.Playing);
    }

    // Degrees that the car turned to its right while the action ran.
    static float Turn(Action action)
    {
        Vector3 before = Car.forward;
        action();
        Vector3 after = Car.forward;
        // Signed angle between the two headings in the ground plane: the first argument is the y
        // of Cross(before, after), the second their xz dot product. For example, forward (0,0,1)
        // turning to (1,0,0) gives Atan2(1, 0) = 90, a right turn in this left-handed space.
        return (float)(Math.Atan2(before.z * after.x - before.x * after.z, before.x * after.x + before.z * after.z) * Mathf.Rad2Deg);
    }

    [Fact]
    public void EachTapFlipsTheTurnWheelsAndCameraFollowAndGroundLeapfrogs()
    {
        Launch(Played);
        Do("tap", "wait 0.5");
        PlayerController controller = Game.Manager.Player.GetComponent<PlayerController>();
        // While already turning, 0.1 s adds about 12 degrees to the right (checked to one decimal
        // place), and the first wheel is steered 20 degrees about y.
        Assert.Equal(12f, Turn(() => Do("wait 0.1")), 1);
        Assert.Equal(Quaternion.Euler(0f, 20f, 0f), controller.Wheel[0].localRotation);
        // The tap reverses the turn: about 2 degrees to the left within its step, with the second
        // wheel at -20. The camera stays 12 units behind the car along its own forward.
        Assert.Equal(-2f, Turn(() => Do("tap")), 1);
        Assert.Equal(Quaternion.Euler(0f, -20f, 0f), controller.Wheel[1].localRotation);
        Assert.Equal(Car.position - controller.MainCamera.forward * 12f, controller.MainCamera.position);
        // After a jump of hundreds of units, one short step must bring every ground tile within
        // 150 of the car on x and on z.
        Car.position = new Vector3(200f, 0f, -400f);
        Do("wait 0.05");
        foreach (Transform tile in Game.Manager.Plane)
        {
            Assert.InRange(Math.Abs(tile.position.x - 200f), 0f, 150f);
            Assert.InRange(Math.Abs(tile.position.z + 400f), 0f, 150f);
        }
    }

    /// <summary>
    /// Straight-line distance from the car, y included.
    /// </summary>
    static float Away(Transform obj)
    {
        return Vector3.Distance(obj.position, Car.position);
    }

    [Fact]
    public void PoliceSpawnOnTheCircleChaseComeBackShowArrowsAndWreckEachOther()
    {
        Launch(Played);
        Do("tap", "wait 0.1");
        Transform[] police = Active(Game.Manager.Enemies);
        // Police start 27 to 30 away, each with one arrow. Every arrow sits exactly 15 from one
        // edge of a 1080 by 1920 screen: Assert.Contains finds 15 among x, y and the two distances
        // to the far edges.
        Assert.All(police, car => Assert.InRange(Away(car), 27f, 30f));
        Assert.Equal(police.Length, Active(Game.Manager.UI.Indicators).Length);
        Assert.All(Active(Game.Manager.UI.Indicators), arrow => Assert.Contains(15f, new[] { arrow.position.x, arrow.position.y, 1080f - arrow.position.x, 1920f - arrow.position.y }));
        float before = Away(police[0]);
        Do("wait 0.3");
        Assert.True(Away(police[0]) < before);
        // A police car put 40 away is brought back to 29 within one step (checked to two decimal
        // places).
        police[0].position = Car.position + new Vector3(40f, 0f, 0f);
        Do("wait 0.02");
        Assert.Equal(29f, Away(police[0]), 2);
        // Two police cars are placed on one line ahead, 25 and 28 away, the farther driving at -40
        // on z into the nearer. The wait of up to 60 steps of 0.02 s ends as soon as the first
        // explosion turns on.
        for (int i = 0; i < 2; i++)
        {
            police[i].position = Car.position + new Vector3(0f, 0f, 25f + i * 3f);
            police[i].GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, i * -40f);
            police[i].GetComponent<EnemyController>().Level = 1;
            police[i].GetComponent<EnemyController>().RunSpeed = 20f;
        }
        for (int i = 0; i < 60 && Active(Game.Manager.Explosion.transform).Length == 0; i++)
        {
            Do("wait 0.02");
        }
        // Mid-wreck there may be fewer arrows, but never more than the police cars still active.
        Assert.InRange(Active(Game.Manager.UI.Indicators).Length, 0, Active(Game.Manager.Enemies).Length);
        Do("wait 0.1");
        // Both cars explode, each with its own crash sound.
        Assert.Equal(2, Active(Game.Manager.Explosion.transform).Length);
        Assert.Equal(2, Printed("sound: CrashSound"));
    }

    [Fact]
    public void ACoinDrivenThroughCountsAndComesBackAndAFarCoinIsMovedNear()
    {
        Launch(Played);
        Do("tap", "wait 0.1");
        Transform coin = Active(Game.Manager.Coins)[0];
        Catch();
        // GetCoin counts this run's catches. The caught coin hides and after a second shows again
        // 37 to 43 from the car, the same ring that a coin put 60 away is moved onto.
        Assert.Equal(1, GameManager.GetCoin);
        Assert.Equal(1, Printed("sound: CoinSound"));
        Assert.False(coin.GetComponent<MeshRenderer>().enabled);
        Do("wait 1");
        Assert.InRange(Away(coin), 37f, 43f);
        Assert.True(coin.GetComponent<MeshRenderer>().enabled);
        Transform far = Active(Game.Manager.Coins)[1];
        far.position = Car.position + new Vector3(60f, 0f, 0f);
        Do("wait 1.1");
        Assert.InRange(Away(far), 37f, 43f);
    }

    [Fact]
    public void ACrashExplodesOffersAReviveOnceThenRestartsBankingCoinsAndBest()
    {
        Launch(Played);
        Do("tap", "wait 0.2");
        Catch();
        Crash();
        Assert.Contains("ReviveMenu", Panels(Do("show")));
        Assert.Equal(1, Printed("sound: CrashSound"));
        // The explosion is still on 1.4 s after the crash and gone 0.2 s later.
        Do("wait 1.4");
        Assert.Single(Active(Game.Manager.Explosion.transform));
        Do("wait 0.2");
        Assert.Empty(Active(Game.Manager.Explosion.transform));
        Do("press ReviveButton");
        // A second crash in the same run offers no revive. A second later the menu shows, with the
        // coin banked and the run's time saved as Best, rounded to two decimals.
        Crash();
        float time = GameManager.PlayTime;
        Assert.DoesNotContain("ReviveMenu", Panels(Do("show")));
        Assert.Contains("MenuGame", Panels(Do("wait 1")));
        Assert.Equal(1, GameManager.Coin);
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        Assert.Equal((float)Math.Round(time, 2), PlayerPrefs.GetFloat("Best"));
        Assert.Equal(1, Printed("ad: banner shown"));
        // The interstitial follows the banner after two more seconds.
        Do("wait 2");
        Assert.Equal(1, Printed("ad: interstitial shown"));
        // A 0.1 s run that crashes leaves BestTime at the earlier, longer time.
        Do("tap", "wait 0.1");
        Crash();
        Do("press Restart");
        Assert.Equal((float)Math.Round(time, 2), GameManager.BestTime);
    }

    [Fact]
    public void ReviveResumesTheRunWithItsTimeAndSkipRestarts()
    {
        Launch(Played);
        Do("tap", "wait 0.2");
        Crash();
        float time = GameManager.PlayTime;
        // Reviving plays a rewarded video and resumes with at most one 0.02 s step added to the
        // time, and it unlocks no car.
        Assert.Equal(" panels: InGame ", Panels(Do("press ReviveButton")));
        Assert.Equal(1, Printed("ad: rewarded video shown"));
        Assert.InRange(GameManager.PlayTime, time, time + 0.02f);
        Assert.Equal(0, PlayerPrefs.GetInt("CarActive" + ShopManager.CarNumber));
        Do("wait 0.1");
        Assert.Equal(Active(Game.Manager.Enemies).Length, Active(Game.Manager.UI.Indicators).Length);
        Crash();
        // The run ends at this second crash; a tap starts a new one, and pressing Restart at its
        // crash returns to the menu instead of reviving.
        Do("wait 1", "tap", "wait 0.1");
        Crash();
        Assert.Equal(" panels: MenuGame ", Panels(Do("press Restart")));
    }

    [Fact]
    public void AShopRewardNeverResumesARunAndAReviveRewardUnlocksNoCar()
    {
        Launch(Played);
        Do("tap", "wait 0.2");
        Crash();
        // Watching the reward video on the shop's next page unlocks car 1, and going home leaves
        // the game in the menu rather than resuming a run.
        Do("press Restart", "press GotoShop", "press PressNext", "wait 1.4", "press RewardVideo");
        Assert.Equal(1, PlayerPrefs.GetInt("CarActive1"));
        Assert.Equal(" panels: MenuGame ", Panels(Do("press goHome", "wait 0.5")));
        // Two pages further on, a revive reward in a new run resumes play but leaves car 2 locked.
        Do("press GotoShop", "press PressNext", "wait 1.4", "press PressNext", "wait 1.4", "press goHome", "tap", "wait 0.2");
        Crash();
        Do("press ReviveButton");
        Assert.True(GameManager.Playing);
        Assert.Equal(0, PlayerPrefs.GetInt("CarActive2"));
    }

    [Fact]
    public void PauseStopsTimeAndSteeringResumeGoesOnAndHomeLosesTheRunsCoins()
    {
        Launch(Played);
        Do("tap", "wait 0.2");
        Catch();
        Assert.Equal(" panels: PauseMenu ", Panels(Do("press PauseButton")));
        float time = GameManager.PlayTime;
        Quaternion heading = Car.rotation;
        // While paused, a second of waiting and a tap change neither the time nor the car's
        // rotation.
        Do("wait 1", "tap");
        Assert.Equal(time, GameManager.PlayTime);
        Assert.Equal(heading, Car.rotation);
        Assert.Equal(" panels: InGame ", Panels(Do("press PressResume", "wait 0.1")));
        Assert.True(GameManager.PlayTime > time);
        // Going home from pause banks none of the caught coin.
        Assert.Equal(" panels: MenuGame ", Panels(Do("press PauseButton", "press PressHomeButton")));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void MenusOpenAndCloseTutorialComesBackAndResetDeletesEverySavedValue()
    {
        Launch(Played);
        Assert.Contains("SettingMenu", Panels(Do("press PressSettingButton")));
        Assert.DoesNotContain("SettingMenu", Panels(Do("press PressCloseSettings")));
        Assert.Contains("CreditsMenu", Panels(Do("press PressCreditButton")));
        Assert.DoesNotContain("CreditsMenu", Panels(Do("press PressCloseCredits")));
        Assert.Equal(" panels: Tutorial ", Panels(Do("press PressSettingButton", "press PressTutorialButton")));
        // Reset clears every saved value, even with music switched off: the next launch shows the
        // tutorial with no coins.
        Launch("Tutorial=1", "Coin=9");
        Do("press PressSettingButton", "music off", "press Reset");
        Assert.Equal(" panels: Tutorial ", Panels(Launch()));
        Assert.Equal(0, GameManager.Coin);
        // Each of the three launches printed the music line, the last because Reset removed the
        // music-off choice too.
        Assert.Equal(3, Printed("sound: Music"));
    }

    [Fact]
    public void MusicAndSoundSwitchAreSavedAndMusicLivesAcrossScenes()
    {
        Launch(Played);
        Do("press PressSettingButton", "music off", "sound off", "press PressCloseSettings", "tap", "wait 0.2");
        // With music switched off the music source is silent, and with sound off neither the coin
        // sound nor the crash sound plays.
        Assert.False(Music.instance.GetComponent<AudioSource>().isPlaying);
        Catch();
        Crash();
        Assert.Equal(0, Printed("sound: CoinSound") + Printed("sound: CrashSound"));
        Launch();
        // The settings survive a launch: the sound toggle starts off and music is not started
        // again.
        Assert.False(Game.Manager.UI.SoundButton.GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.Equal(1, Printed("sound: Music"));
        Do("press PressSettingButton", "music on", "press PressCloseSettings");
        GameObject music = Music.instance;
        Do("press GotoShop", "press goHome");
        // The same music object outlives the trip to the shop and back, still playing, and starts
        // only once more after being switched on.
        Assert.Same(music, Music.instance);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(2, Printed("sound: Music"));
    }
}
