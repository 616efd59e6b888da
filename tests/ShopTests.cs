/*
 * Drives the car shop through text commands passed to Do, whose returned screen description is
 * searched for listed buttons, the shown car, costs, coins and open panels. Launch takes key=value
 * settings matching PlayerPrefs keys read back later, so unlocks and the selected car are checked
 * both on screen and in storage.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

public class ShopTests : Play
{
    const string Next = "press PressNext";

    [Fact]
    public void NextAndBackChangeTheCarAfterTheAnimationAndASwipeTurnsIt()
    {
        Launch("Tutorial=1");
        Assert.Contains("buttons: PressNext SelectCar goHome |", Do("press GotoShop"));
        // Partway through the car change animation only goHome is listed; car 1 shows after 1.2
        // seconds in total and its buttons after 1.4.
        Assert.Contains("buttons: goHome |", Do(Next, "wait 1.1"));
        Assert.Contains("car 1", Do("wait 0.1"));
        Assert.Contains("buttons: PressNext PressBack RewardVideo goHome |", Do("wait 0.2"));
        string screen = Do(Next, "wait 1.4");
        Assert.Contains("buttons: PressNext PressBack PressBuyButton goHome |", screen);
        Assert.Contains("Cost \"100\"", screen);
        // The fourth car is the last, so PressNext is no longer listed.
        Assert.Contains("buttons: PressBack PressBuyButton goHome |", Do(Next, "wait 1.4"));
        Assert.Contains("car 2", Do("press PressBack", "wait 1.4"));
        Assert.Contains("heading 327", Do("swipe 100"));
        // A negative swipe turns the heading the other way, from 327 to 340.
        Assert.Contains("heading 340", Do("swipe -40"));
    }

    [Fact]
    public void TheSelectedCarIsSavedAndDrivenAtTheNextGamePlayLoad()
    {
        Launch("Tutorial=1", "CarActive2=1");
        Do("press GotoShop", Next, "wait 1.4", Next, "wait 1.4", "press SelectCar");
        // SelectCar stores the shown car's index, and the next gameplay load spawns that car.
        Assert.Equal(2, PlayerPrefs.GetInt("UsingCar"));
        Assert.Contains("car Car2(Clone)", Do("press goHome"));
    }

    [Fact]
    public void BuyAsksThenUnlocksForItsCostOrWarnsWithoutEnoughCoins()
    {
        Launch("Tutorial=1", "Coin=150");
        Do("press GotoShop", Next, "wait 1.4", Next, "wait 1.4");
        Assert.Contains("BuyTable", Panels(Do("press PressBuyButton")));
        Assert.DoesNotContain("BuyTable", Panels(Do("press PressNo")));
        string screen = Do("press PressBuyButton", "press PressYes");
        Assert.Contains("SelectCar", screen);
        // Buying the car costing 100 with 150 coins leaves 50.
        Assert.Contains("Coin \"50\"", screen);
        Assert.Equal(50, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarActive2"));
        screen = Do(Next, "wait 1.4", "press PressBuyButton");
        Assert.DoesNotContain("BuyTable", Panels(screen));
        // With 50 coins the next car opens no BuyTable and the output ends in a coin warning.
        Assert.EndsWith("coin warning", screen);
    }

    [Fact]
    public void AWatchedVideoUnlocksCarOneAndWithoutAVideoTheErrorTableShows()
    {
        Launch("Tutorial=1");
        Do("press GotoShop", Next, "wait 1.4");
        RewardBasedVideoAd.Instance.Show();
        Assert.Contains("ErrorTable", Panels(Do("press RewardVideo")));
        Assert.DoesNotContain("ErrorTable", Panels(Do("press Retry")));
        PlayerPrefs.SetInt("CarActive2", 1);
        Do("press goHome");
        RewardBasedVideoAd.Instance.Show();
        // After the video, car 1 lists SelectCar in place of RewardVideo and is stored as
        // unlocked.
        Assert.Contains("buttons: PressNext PressBack SelectCar goHome |", Do("press GotoShop", Next, "wait 1.4", "press RewardVideo"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarActive1"));
    }
}
