/*
 * Runs the game loop. It tracks whether a round is playing, times it, and raises the target number
 * of enemies over time while keeping enough pooled enemies active. It also wraps ground tiles
 * around the player and drives a text-driven tutorial through chained coroutines. When
 * PlayerController sets the static Playing flag to false on a crash, Update sees it once through
 * HadRestart and either offers a rewarded revive or calls Restart. Coins, best time and tutorial
 * state persist in PlayerPrefs, and pooled enemies, coins, arrows and explosions are children of
 * the referenced transforms, reused by toggling their active state.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Serializable so the scene references can be assigned as one grouped field on GameManager.
/// </summary>
[Serializable]
public class SceneUI
{
    public Transform InGame;
    public Transform MenuGame;
    public Transform Indicators;
    public Transform Tutorial;

    public Transform SettingMenu;
    public Transform CreditsMenu;
    public Transform PauseMenu;
    public Transform ReviveMenu;

    public Transform MusicButton;
    public Transform SoundButton;


    public Text TutorialText;
    public Text Score;
    public Text Best;
    public Text TapToPlay;
    public Text CoinText;
    public RawImage RawImage;
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set true when a round starts from input here and set false by the player's crash handler;
    /// PlayerController reads it to gate input.
    /// </summary>
    public static bool Playing = false; //Play or not

    public GameObject Player;
    public GameObject Camera;
    public GameObject Indicators;
    public GameObject Explosion;
    public Transform Enemies;
    public Transform Coins;
    public Transform Plane;

    public Object Arrow;
    public Object Enemy;
    public SceneUI UI;

    public static int Coin;
    /// <summary>
    /// Coins collected in the current round; Restart adds them to Coin and clears this.
    /// </summary>
    public static int GetCoin;

    public static float BestTime;
    public static float PlayTime;


    /// <summary>
    /// False while a round runs, so the first non-playing frame afterwards runs the
    /// revive-or-restart step exactly once before setting it true again.
    /// </summary>
    bool HadRestart = true;
    /// <summary>
    /// Limits the revive offer to one per round; Restart clears it.
    /// </summary>
    bool Revive;

    /// <summary>
    /// Target number of active enemies. It starts at NumEnemyInStart and grows by one every
    /// TimeUpLevel seconds of play.
    /// </summary>
    int NumEnemiesInLevel;
    /// <summary>
    /// PlayerPrefs flag: 0 until a tutorial round has been restarted, then 1.
    /// </summary>
    int Tutorial;

    public int NumEnemyInStart;
    public float TimeUpLevel;
    float TimeCountdown;


    private void Awake()
    {
        // Both settings default to on when never saved.
        if (PlayerPrefs.GetInt("Music", 1) == 1)
        {
            UI.MusicButton.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            UI.MusicButton.GetComponent<Toggle>().isOn = false;
        }
        if (PlayerPrefs.GetInt("Sound", 1) == 1)
        {
            UI.SoundButton.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            UI.SoundButton.GetComponent<Toggle>().isOn = false;
        }

        Coin = PlayerPrefs.GetInt("Coin", Coin);
        BestTime = PlayerPrefs.GetFloat("Best", BestTime);

        Tutorial = PlayerPrefs.GetInt("Tutorial", Tutorial);
        // First run: the tutorial panel replaces the menu, and coins are placed only on the normal
        // path.
        if (Tutorial == 0)
        {
            UI.Score.gameObject.SetActive(false);
            UI.Tutorial.gameObject.SetActive(true);
            UI.MenuGame.gameObject.SetActive(false);
        }
        else
        {
            UI.Score.gameObject.SetActive(true);
            UI.Tutorial.gameObject.SetActive(false);
            UI.MenuGame.gameObject.SetActive(true);
            NumEnemiesInLevel = NumEnemyInStart;

            SpawnCoin(0f);
        }

    }

    void Start()
    {

    }

    void Update()
    {
        // Play time is shown rounded to two decimals, matching how Restart compares and stores the
        // best time.
        UI.Score.text = Math.Round(PlayTime, 2).ToString("F2");
        UI.Best.text = "Best: " + BestTime.ToString("F2");
        UI.CoinText.text = Coin.ToString();
        foreach (Transform Planes in Plane)
        {
            // Ground tiles leapfrog by 300 units once they are more than 150 away on an axis.
            // Example: player x 160 and tile x 0 give a difference of 160, so the tile moves by
            // 300 * 160 / 160 = +300 to x 300, now 140 ahead.
            if (Mathf.Abs(Player.transform.position.x - Planes.transform.position.x) > 150)
            {
                Planes.transform.position += new Vector3(300f * (Player.transform.position.x - Planes.transform.position.x) / Mathf.Abs(Player.transform.position.x - Planes.transform.position.x), 0f, 0f);
            }
            if (Mathf.Abs(Player.transform.position.z - Planes.transform.position.z) > 150)
            {
                Planes.transform.position += new Vector3(0f, 0f, 300f * (Player.transform.position.z - Planes.transform.position.z) / Mathf.Abs(Player.transform.position.z - Planes.transform.position.z));
            }
        }

        if (Playing)
        {
            HadRestart = false;
            PlayTime += Time.deltaTime;

            Player.gameObject.SetActive(true);
            UI.ReviveMenu.gameObject.SetActive(false);
            UI.MenuGame.gameObject.SetActive(false);
            Enemies.gameObject.SetActive(true);

            // TimeCountdown is 0 after Restart, so it goes negative on the next decrement and
            // again every TimeUpLevel seconds, each time adding one to the enemy target.
            if (TimeCountdown < 0)
            {
                TimeCountdown = TimeUpLevel;
                NumEnemiesInLevel++;
            }
            else
            {
                TimeCountdown -= Time.deltaTime;
            }

            // The tutorial advances by matching the exact panel text, so these strings act as its
            // state and must match those set in the coroutines.
            if (UI.Tutorial.gameObject.activeSelf)
            {
                // The player becomes non-kinematic on a tap, which shows the tap came after
                // RunTutorial froze it.
                if (!Player.GetComponent<Rigidbody>().isKinematic && UI.TutorialText.text == "Tap the screen to rotate")
                {
                    UI.TutorialText.text = "Tap again";
                    StartCoroutine(TutorialCoin());

                }
                else if (GetCoin > 0 && UI.TutorialText.text == "Catch the coin!")
                {
                    UI.TutorialText.text = "Excellent!";
                    StartCoroutine(TutorialAvoid());

                }
            }
            else
            {
                // Spawns at most one enemy per frame, so the pool fills toward the target over
                // several frames.
                if (EnemyRemaining() < NumEnemiesInLevel)
                {
                    SpawnEnemy();

                }
            }
        }
        else
        {
            if (!HadRestart)
            {
                HadRestart = true;
                // A revive is offered once per round, only after the tutorial is done and when a
                // reward video is loaded; otherwise the round restarts after one second.
                if (Admob.RewardVideo.IsLoaded() && !Revive && Tutorial == 1)
                {
                    Revive = true;
                    // Arrows and enemies are hidden so the revive menu shows an empty field.
                    foreach (Transform trsIndicator in UI.Indicators)
                    {
                        trsIndicator.gameObject.SetActive(false);
                    }
                    SetActiveObject(Enemies, false);
                    UI.ReviveMenu.gameObject.SetActive(true);
                }
                else
                {
                    Invoke("Restart", 1);

                }

            }
            // The player is switched off by its crash and back on by Restart, so start input is
            // read only after the restart has run.
            if (Player.gameObject.activeSelf)
            {
                foreach (Transform trsIndicator in UI.Indicators)
                {
                    trsIndicator.gameObject.SetActive(false);
                }
                // Start is blocked while the settings menu is open.
                if (HadRestart && !UI.SettingMenu.gameObject.activeSelf)
                {
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        // In the tutorial the round starts with the player unfrozen and
                        // RunTutorial queued; otherwise the banner is hidden and the in-game UI
                        // shown.
                        if (UI.Tutorial.gameObject.activeSelf)
                        {
                            UI.Tutorial.gameObject.SetActive(false);
                            PlayTime = 0;
                            Playing = true;
                            Player.GetComponent<Rigidbody>().isKinematic = false;
                            StartCoroutine(RunTutorial());
                        }
                        else
                        {
                            Admob.HideBanner();
                            PlayTime = 0;
                            Playing = true;
                            UI.InGame.gameObject.SetActive(true);
                        }
                    }
                    Touch[] Taps = Input.touches;
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        if (Taps[i].phase == TouchPhase.Began)
                        {
                            // Touch positions have their origin at the bottom left, so only a
                            // touch that begins in the lower right quarter of the screen starts a
                            // round.
                            if (Taps[i].position.x > Screen.width / 2)
                            {
                                if (Taps[i].position.y < Screen.height / 2)
                                {

                                    if (UI.Tutorial.gameObject.activeSelf)
                                    {
                                        UI.Tutorial.gameObject.SetActive(false);
                                        PlayTime = 0;
                                        Playing = true;
                                        Player.GetComponent<Rigidbody>().isKinematic = false;
                                        StartCoroutine(RunTutorial());
                                    }
                                    else
                                    {
                                        Admob.HideBanner();
                                        PlayTime = 0;
                                        Playing = true;
                                        UI.InGame.gameObject.SetActive(true);
                                    }
                                }
                            }

                        }
                    }
                }
            }

        }

    }

    int EnemyRemaining()
    {
        int NumEnemy = 1;
        foreach (Transform Enemy in Enemies)
        {
            if (Enemy.gameObject.activeSelf) { NumEnemy++; }
        }
        return NumEnemy;
    }

    IEnumerator RunTutorial()
    {
        // Lets the car drive for two seconds, then freezes it and prompts for a tap;
        // PlayerController unfreezes it on the next tap.
        yield return new WaitForSeconds(2f);
        Player.GetComponent<Rigidbody>().isKinematic = true;
        UI.Tutorial.gameObject.SetActive(true);
        UI.TutorialText.text = "Tap the screen to rotate";
    }

    IEnumerator TutorialCoin()
    {
        yield return new WaitForSeconds(3f);
        UI.TutorialText.text = "Catch the coin!";
        // A radius of 0 makes SpawnCoin pick a random distance.
        SpawnCoin(0);
    }

    IEnumerator TutorialAvoid()
    {
        yield return new WaitForSeconds(2f);
        UI.TutorialText.text = "Avoid police cars";
        // Resets the target and calls SpawnEnemy three times; each call either reactivates one
        // pooled enemy or adds one inactive enemy to the pool.
        NumEnemiesInLevel = NumEnemyInStart;
        if (EnemyRemaining() < NumEnemiesInLevel)
        {
            SpawnEnemy();
            SpawnEnemy();
            SpawnEnemy();

        }
        StartCoroutine(EndTutorial());
    }

    IEnumerator EndTutorial()
    {
        // Hiding the panel hands enemy spawning to the normal branch of Update.
        yield return new WaitForSeconds(5f);
        UI.Tutorial.gameObject.SetActive(false);
    }

    IEnumerator ShowInterstitial()
    {
        yield return new WaitForSeconds(2f);
        // Skipped if a new round started during the two-second wait.
        if (!Playing)
        {
            Admob.ShowInterstitial();
        }

    }

    /// <summary>
    /// Called by Invoke after a crash and by PressHomeButton. It returns every pooled coin and
    /// enemy to inactive, banks the round's coins, stores a new best if the rounded time beats it,
    /// and re-enables the player.
    /// </summary>
    public void Restart()
    {
        Revive = false;
        TimeCountdown = 0f;
        NumEnemiesInLevel = NumEnemyInStart;

        UI.ReviveMenu.gameObject.SetActive(false);
        UI.InGame.gameObject.SetActive(false);

        SetActiveObject(Coins, false);
        // SetActiveObject also switched the container off; it is turned back on so the coins
        // SpawnCoin reactivates are visible.
        Coins.gameObject.SetActive(true);
        SetActiveObject(Enemies, false);
        if (Tutorial == 0)
        {
            Tutorial = 1;
            PlayerPrefs.SetInt("Tutorial", Tutorial);
            // Zeroing the time means a tutorial round can never set a best time.
            PlayTime = 0;
        }
        SpawnCoin(0f);
        Coin += GetCoin;
        PlayerPrefs.SetInt("Coin", Coin);
        GetCoin = 0;
        // Example: PlayTime 12.3449 rounds to 12.34, which replaces a stored 12.3 but not a stored
        // 12.34.
        if (Math.Round(PlayTime, 2) > BestTime)
        {
            BestTime = (float)Math.Round(PlayTime, 2);
            PlayerPrefs.SetFloat("Best", BestTime);
        }
        Admob.RequestBanner();
        StartCoroutine(ShowInterstitial());
        if (Tutorial == 1)
        {
            UI.MenuGame.gameObject.SetActive(true);
            UI.Tutorial.gameObject.SetActive(false);
            UI.Score.gameObject.SetActive(true);
        }

        UI.RawImage.GetComponent<Animation>().Play();
        Player.gameObject.GetComponent<Rigidbody>().isKinematic = false;
        Player.gameObject.SetActive(true);

    }

    /// <summary>
    /// Sets the container and each direct child, not deeper descendants.
    /// </summary>
    void SetActiveObject(Transform trsObject, bool isActive)
    {
        trsObject.gameObject.SetActive(isActive);
        foreach (Transform trs in trsObject)
        {
            trs.gameObject.SetActive(isActive);
        }
    }

    /// <summary>
    /// Does nothing outside a round. It reuses the first inactive enemy and places it SpawnRadius -
    /// 1 from the player, so the enemy's own respawn check does not move it at once. When no enemy
    /// is free, it adds a new enemy and one arrow to the pools and leaves the enemy inactive, so a
    /// later call places and activates it.
    /// </summary>
    void SpawnEnemy()
    {
        if (Playing)
        {
            foreach (Transform Enemy in Enemies)
            {
                if (Enemy.gameObject.activeSelf == false)
                {
                    int Angle = Random.Range(0, 360);
                    Vector3 movePos = new Vector3();

                    movePos.x = Player.transform.position.x + (Enemy.gameObject.GetComponent<EnemyController>().SpawnRadius - 1) * Mathf.Sin(Angle * Mathf.Deg2Rad);
                    movePos.z = Player.transform.position.z + (Enemy.gameObject.GetComponent<EnemyController>().SpawnRadius - 1) * Mathf.Cos(Angle * Mathf.Deg2Rad);

                    Enemy.transform.position = new Vector3(movePos.x, 0f, movePos.z);
                    Enemy.gameObject.SetActive(true);
                    return;
                }
            }

            GameObject Enemys = Instantiate(Enemy, Enemies) as GameObject;

            Enemys.gameObject.GetComponent<EnemyController>().Camera = Camera;
            Enemys.gameObject.GetComponent<EnemyController>().Player = Player;
            Enemys.gameObject.GetComponent<EnemyController>().Indicators = UI.Indicators;
            Enemys.gameObject.GetComponent<EnemyController>().Explose = Explosion.transform;
            Enemys.gameObject.GetComponent<EnemyController>().Width = Camera.GetComponent<Camera>().pixelWidth;
            Enemys.gameObject.GetComponent<EnemyController>().Height = Camera.GetComponent<Camera>().pixelHeight;
            Instantiate(Arrow, UI.Indicators);

            Enemys.SetActive(false);
            return;
        }

    }
    /// <summary>
    /// Places every inactive coin on its own random point around the player, either Rad units away
    /// or, with Rad 0, at a random whole distance of 5 to 34 units.
    /// </summary>
    void SpawnCoin(float Rad)
    {
        foreach (Transform CoinObject in Coins)
        {
            if (CoinObject.gameObject.activeSelf == false)
            {
                int Angle = Random.Range(0, 360);
                Vector3 movePos = new Vector3();
                if (Rad == 0)
                {
                    movePos.x = Player.transform.position.x + Random.Range(5, 35) * Mathf.Sin(Angle * Mathf.Deg2Rad);
                    movePos.z = Player.transform.position.z + Random.Range(5, 35) * Mathf.Cos(Angle * Mathf.Deg2Rad);
                }
                else
                {
                    movePos.x = Player.transform.position.x + Rad * Mathf.Sin(Angle * Mathf.Deg2Rad);
                    movePos.z = Player.transform.position.z + Rad * Mathf.Cos(Angle * Mathf.Deg2Rad);
                }

                CoinObject.transform.position = new Vector3(movePos.x, CoinObject.transform.position.y, movePos.z);
                CoinObject.gameObject.GetComponent<Collider>().enabled = true;
                CoinObject.gameObject.GetComponent<MeshRenderer>().enabled = true;
                CoinObject.gameObject.SetActive(true);
            }
        }
    }

    public void GotoShop()
    {
        SceneManager.LoadScene("Shop");
    }
    public void PauseButton()
    {
        // Stops physics and PlayerController input, which runs only at time scale 1.
        Time.timeScale = 0;
        UI.PauseMenu.gameObject.SetActive(true);
        UI.InGame.gameObject.SetActive(false);
    }
    public void PressSettingButton()
    {
        UI.SettingMenu.gameObject.SetActive(true);
    }
    public void PressCloseSettings()
    {
        UI.SettingMenu.gameObject.SetActive(false);
    }
    public void PressCloseCredits()
    {
        UI.CreditsMenu.gameObject.SetActive(false);
    }
    public void PressCreditButton()
    {
        UI.CreditsMenu.gameObject.SetActive(true);
    }
    public void PressTutorialButton()
    {
        GetCoin = 0;
        PlayTime = 0;
        // Statics survive scene loads, so they are reset before reloading; the tutorial flag 0
        // makes the reloaded Awake show the tutorial.
        Playing = false;
        HadRestart = true;
        PlayerPrefs.SetInt("Tutorial", 0);
        Time.timeScale = 1;
        SceneManager.LoadScene("GamePlay");
    }
    public void PressHomeButton()
    {
        // Restart runs before the reload so this round's coins and best time are saved.
        PlayerPrefs.SetInt("Tutorial", 1);
        Player.GetComponent<Rigidbody>().isKinematic = true;
        Player.gameObject.SetActive(false);

        Time.timeScale = 1;
        GetCoin = 0;
        PlayTime = 0;
        Playing = false;
        HadRestart = true;
        Restart();
        UI.PauseMenu.gameObject.SetActive(false);
        SceneManager.LoadScene("GamePlay");
    }
    public void PressResume()
    {
        Time.timeScale = 1;
        UI.PauseMenu.gameObject.SetActive(false);
        UI.InGame.gameObject.SetActive(true);
    }
    public void Reset()
    {
        // Clears every saved value, including coins, best time, settings and the tutorial flag.
        PlayerPrefs.DeleteAll();
    }
    public void ReviveButton()
    {
        // Does nothing if the reward video is not loaded.
        if (Admob.RewardVideo.IsLoaded())
        {
            // The revive handlers are added for this video only; closing it removes them.
            Admob.RewardVideo.OnAdRewarded += Admob.HandleRewardBasedVideoRewardedRevive;
            Admob.RewardVideo.OnAdLeavingApplication += Admob.HandleRewardBasedVideoLeftApplicationRevive;
            Admob.RewardVideo.OnAdClosed += Admob.HandleRewardBasedVideoClosed;
            Admob.RewardVideo.Show();
        }
    }
}
