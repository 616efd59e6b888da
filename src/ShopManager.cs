/*
 * Runs a car selection shop where one child of Player is shown at a time and CarNumber indexes it.
 * The PlayerPrefs keys "CarActive" plus an index and "UsingCar" persist which cars are unlocked
 * and which one is chosen. Next and Back run Changing, which hides every button, plays the cube
 * animation and swaps the visible car, then chains to Complete to rebuild the buttons for the new
 * car. Car 1 is unlocked through an AdMob reward video, while other locked cars are bought with
 * GameManager.Coin after a confirm table. Touch drags spin the Player transform in Update.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using System.Runtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {

    public Transform Player;
    private Vector3 oldtouch;
    public static int CarNumber;

    public Transform NextButton;
    public Transform Backbutton;
    public Transform SelectButton;

    public Transform VideoButton;
    public Transform ErrorTable;

    public Transform BuyButton;
    public Transform BuyTable;

    public Transform CoinBar;
    public Transform CoinHad;

    public Transform Cube;
    public Text Coin;
    public Text Cost;
    public int[] ListCost;

    private void Awake()
    {
        // Car 0 is marked unlocked on every start, so the first car never needs buying.
        PlayerPrefs.SetInt("CarActive" + 0, 1);
        CarNumber = PlayerPrefs.GetInt("UsingCar", 0);
        Coin.text = GameManager.Coin.ToString();
        // Child 0 is hidden before CarNumber's child is shown, so when the saved car is 0 it ends
        // up visible again.
        Player.GetChild(0).gameObject.SetActive(false);
        Player.GetChild(CarNumber).gameObject.SetActive(true);
        // Next stops at index childCount - 2, so the last child is never reached by stepping.
        if (CarNumber == Player.childCount - 2)
        {
            NextButton.gameObject.SetActive(false);
        }
        else
        {
            NextButton.gameObject.SetActive(true);
        }
        if (CarNumber == 0)
        {
            Backbutton.gameObject.SetActive(false);
        }
        else
        {
            Backbutton.gameObject.SetActive(true);
        }
        // Preloads the reward video only while car 1, the video-unlocked car, is still locked.
        if (PlayerPrefs.GetInt("CarActive" + 1) == 0) {
            Admob.RequestRewardVideo();
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Swaps the video button for Select once the shown car's CarActive key turns nonzero while
        // the video button is up.
        if (VideoButton.gameObject.activeSelf && PlayerPrefs.GetInt("CarActive" + CarNumber) != 0)
        {
            SelectButton.gameObject.SetActive(true);
            VideoButton.gameObject.SetActive(false);
        }
        foreach (Touch Touch1 in Input.touches)
        {
            if (Touch1.phase == TouchPhase.Began) {
                oldtouch = Touch1.position;
                }
            if (Touch1.phase == TouchPhase.Stationary)
            {
                oldtouch = Touch1.position;
            }
            // The inequality check keeps the divisor below nonzero. Dividing the difference by its
            // absolute value leaves only its sign, so the spin is a fixed 400 degrees per second:
            // a finger right of oldtouch gives -1, and a finger left of it gives +1. oldtouch
            // updates only on Began or Stationary, so the sign compares against where the finger
            // last rested.
            if (Touch1.phase == TouchPhase.Moved && oldtouch.x != Touch1.position.x)
            {
                Player.Rotate(0, Time.deltaTime * ((oldtouch.x - Touch1.position.x) / Mathf.Abs(oldtouch.x - Touch1.position.x)) * 400, 0);
            }
        }
    }

    public void PressNext()
    {
        StartCoroutine(Changing(1));
    }
    public void PressBack()
    {
        StartCoroutine(Changing(-1));
    }
    IEnumerator Changing(int ud)
    {
        // Every button is hidden for the transition, so Next or Back cannot be pressed again until
        // Complete restores them about 1.4 seconds later.
        NextButton.gameObject.SetActive(false);
        Cube.GetComponent<Animator>().SetBool("Change", true);
        Backbutton.gameObject.SetActive(false);
        SelectButton.gameObject.SetActive(false);
        VideoButton.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        CoinBar.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.2f);
        Cube.GetComponent<Animator>().SetBool("Change", false);
        Player.GetChild(CarNumber).gameObject.SetActive(false);
        // ud is +1 for Next and -1 for Back, and hiding the buttons at the ends keeps CarNumber
        // between 0 and childCount - 2.
        CarNumber += ud;
        Player.GetChild(CarNumber).gameObject.SetActive(true);
        StartCoroutine(Complete());
    }
    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.2f);
        if (CarNumber == Player.childCount - 2)
        {
            NextButton.gameObject.SetActive(false);
        }
        else
        {
            NextButton.gameObject.SetActive(true);
        }
        if (CarNumber == 0)
        {
            Backbutton.gameObject.SetActive(false);
        }
        else
        {
            Backbutton.gameObject.SetActive(true);
        }
        // An unlocked car only needs Select. A locked one shows the video button if it is car 1,
        // and otherwise shows Buy with its price from ListCost, so ListCost needs an entry for
        // every index up to childCount - 2.
        if (PlayerPrefs.GetInt("CarActive" + CarNumber, 0) == 1)
        {
            SelectButton.gameObject.SetActive(true);
        }
        else
        {
            switch (CarNumber)
            {
                case 1: VideoButton.gameObject.SetActive(true);
                    break;
                default:
                    BuyButton.gameObject.SetActive(true);
                    CoinBar.gameObject.SetActive(true);
                    Cost.text = ListCost[CarNumber].ToString();
                    break;
            }

        }
    }
    public void goHome()
    {
        SceneManager.LoadScene("GamePlay");
    }
    public void SelectCar()
    {
        // Saves the shown car index, which Awake reads back as the starting car next time.
        PlayerPrefs.SetInt("UsingCar", CarNumber);
    }
    public void RewardVideo()
    {
        if (Admob.RewardVideo.IsLoaded())
        {
            // The unlock handlers are added for this video only; closing it removes them.
            Admob.RewardVideo.OnAdRewarded += Admob.HandleRewardBasedVideoRewarded;
            Admob.RewardVideo.OnAdLeavingApplication += Admob.HandleRewardBasedVideoLeftApplication;
            Admob.RewardVideo.OnAdClosed += Admob.HandleRewardBasedVideoClosed;
            Admob.ShowRewardVideo();
        } else
        {
            // With no loaded video, shows the error table, which Retry hides again.
            ErrorTable.gameObject.SetActive(true);
        }
    }
    public void PressYes()
    {
        BuyTable.gameObject.SetActive(false);
        BuyButton.gameObject.SetActive(false);
        SelectButton.gameObject.SetActive(true);
        CoinBar.gameObject.SetActive(false);
        // The balance check happens in PressBuyButton before this table opens. The reduced total
        // is saved under "Coin" so it persists.
        PlayerPrefs.SetInt("CarActive" + CarNumber, 1);
        GameManager.Coin -= ListCost[CarNumber];
        PlayerPrefs.SetInt("Coin", GameManager.Coin);
        Coin.text = GameManager.Coin.ToString();
    }
    public void PressNo()
    {
        BuyTable.gameObject.SetActive(false);
    }
    public void PressBuyButton()
    {
        // For example, with 80 coins and a cost of 100, the confirm table stays closed and the
        // CoinHad animation plays instead.
        if (GameManager.Coin >= ListCost[CarNumber])
        {
            BuyTable.gameObject.SetActive(true);
        } else
        {
            CoinHad.gameObject.GetComponent<Animation>().Play();
        }
    }
    public void Retry()
    {
        ErrorTable.gameObject.SetActive(false);
    }
}
