// The host example, the program's start: it builds the GamePlay and Shop scenes as their inspector
// would, runs frames on the engine's stand-in and takes typed commands, one a line, each followed
// by the screen. The art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Holds one scene's registries at a time. Build replaces Buttons, Panels and Texts on every
    /// scene load, so Command and Show only see objects of the current scene, while Manager and
    /// Shop keep whatever the last GamePlay or Shop build assigned.
    /// </summary>
    public static class Game
    {
        /// <summary>
        /// Any name other than "Shop" builds GamePlay, but the music and sound commands match only
        /// the exact name "GamePlay".
        /// </summary>
        public static string Scene;
        public static GameManager Manager;
        public static ShopManager Shop;
        /// <summary>
        /// Keyed by the method name a button stands for. Shown decides whether press accepts the
        /// button and whether Show lists it, and a second Button call with the same name replaces
        /// the first entry.
        /// </summary>
        static Dictionary<string, (GameObject Shown, Action Press)> Buttons;
        /// <summary>
        /// Only panels and texts registered through Panel and Label appear on the screen; other UI
        /// objects stay out of Show.
        /// </summary>
        static List<GameObject> Panels;
        static List<Text> Texts;

        /// <summary>
        /// Prints the first screen, then one screen per input line, until standard input ends and
        /// ReadLine returns null.
        /// </summary>
        public static void Main()
        {
            Start();
            Console.WriteLine(Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(Command(line));
            }
        }

        public static void Start()
        {
            // Must be set before the first Load, which calls it to build the scene; later scene
            // changes requested by game code come back through the same builder at the end of a
            // frame.
            SceneManager.Builder = Build;
            Engine.Load("GamePlay");
        }

        /// <summary>
        /// Runs inside Engine.Load while Building is set, so nothing made here is woken until the
        /// whole scene exists and every reference below is filled in.
        /// </summary>
        static void Build(string scene)
        {
            Scene = scene;
            Buttons = new Dictionary<string, (GameObject, Action)>();
            Panels = new List<GameObject>();
            Texts = new List<Text>();
            if (scene == "Shop")
            {
                BuildShop();
            }
            else
            {
                BuildGamePlay();
            }
        }

        /// <summary>
        /// The parent is set before SetActive, so an object made inactive under an inactive parent,
        /// such as Arrow under Prefabs, is inactive both on its own and in the hierarchy.
        /// </summary>
        static GameObject Make(string name, GameObject parent = null, bool active = true)
        {
            GameObject obj = new GameObject(name);
            if (parent != null)
            {
                obj.transform.parent = parent.transform;
            }
            obj.SetActive(active);
            return obj;
        }

        static GameObject Panel(string name, GameObject parent, bool active)
        {
            GameObject panel = Make(name, parent, active);
            Panels.Add(panel);
            return panel;
        }

        /// <summary>
        /// The method name serves as both object name and key. The press delegate is kept apart
        /// from the object, so only the object's visibility, checked by Command, decides whether it
        /// can be pressed.
        /// </summary>
        static GameObject Button(GameObject panel, string method, Action press)
        {
            GameObject button = Make(method, panel);
            Buttons[method] = (button, press);
            return button;
        }

        static Text Label(string name, GameObject parent, string text = "")
        {
            // The text component is recorded so Show prints its object name and current text while
            // it is active in the hierarchy.
            Text label = Make(name, parent).AddComponent<Text>();
            label.text = text;
            Texts.Add(label);
            return label;
        }

        static Toggle Switch(string name, GameObject panel, Action<Music, bool> call)
        {
            Toggle toggle = Make(name, panel).AddComponent<Toggle>();
            // The kept music object answers, as the first scene's copy is the one that lives on.
            toggle.onValueChanged += value => call(Music.instance.GetComponent<Music>(), value);
            return toggle;
        }

        static void BuildGamePlay()
        {
            // Declared null and assigned near the end: the button lambdas below capture the
            // variable, not its value, so they call the GameManager created at the bottom of this
            // method.
            GameManager manager = null;
            // Templates live under this inactive parent, so they never get Awake, Update or
            // physics; their clones made elsewhere sit outside it.
            GameObject assets = Make("Prefabs", null, false);
            // Four car templates, matching the four cars and four prices built in the Shop scene.
            Object[] cars = new Object[4];
            for (int i = 0; i < cars.Length; i++)
            {
                GameObject car = Make("Car" + i, assets);
                Make("WheelLeft", car);
                Make("WheelRight", car);
                Make("Body", car);
                cars[i] = car;
            }
            GameObject police = Make("Police", assets);
            police.tag = "Enemy";
            police.AddComponent<Rigidbody>();
            // The box is 2 wide, 1 high and 4 long along the world axes, since colliders here do
            // not turn with their object.
            police.AddComponent<Collider>().size = new Vector3(2f, 1f, 4f);
            police.AddComponent<EnemyController>().SpawnRadius = 30f;
            GameObject arrow = Make("Arrow", assets, false);

            GameObject music = Make("Music");
            music.AddComponent<AudioSource>();
            music.AddComponent<Music>();
            Admob admob = Make("Admob").AddComponent<Admob>();
            admob.AppID = "app";
            admob.BannerID = "banner";
            admob.InterstitialID = "interstitial";
            admob.RewardVideoID = "video";
            GameObject camera = Make("Main Camera");
            camera.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
            camera.AddComponent<Camera>();

            GameObject explosions = Make("Explosions");
            for (int i = 0; i < 4; i++)
            {
                GameObject explosion = Make("Explosion", explosions, false);
                explosion.AddComponent<ParticleSystem>().main.duration = 1.5f;
                explosion.AddComponent<Explosion>();
            }

            GameObject player = Make("Player");
            player.tag = "Player";
            // Drag 2 scales velocity by 1 - 2/60, about 0.967, each frame: a car at speed 20 with
            // no force slows to about 19.3 after one frame.
            player.AddComponent<Rigidbody>().drag = 2f;
            player.AddComponent<Collider>().size = new Vector3(2f, 1f, 4f);
            PlayerController controller = player.AddComponent<PlayerController>();
            controller.RunSpeed = 20f;
            controller.RotateSpeed = 2f;
            controller.Explosion = explosions.transform;
            controller.MainCamera = camera.transform;
            controller.Wheel = new Transform[2];
            controller.Cars = cars;

            GameObject plane = Make("Plane");
            // Four ground tiles centred at x and z of plus or minus 75, one per corner.
            foreach (Vector3 corner in new[] { new Vector3(-75f, 0f, -75f), new Vector3(-75f, 0f, 75f), new Vector3(75f, 0f, -75f), new Vector3(75f, 0f, 75f) })
            {
                Make("Ground", plane).transform.position = corner;
            }

            SceneUI ui = new SceneUI();
            GameObject canvas = Make("Canvas");
            ui.Score = Label("Score", canvas);
            ui.CoinText = Label("CoinText", canvas);
            GameObject image = Make("RawImage", canvas);
            ui.RawImage = image.AddComponent<RawImage>();
            image.AddComponent<Animation>();
            GameObject indicators = Make("Indicators", canvas);
            ui.Indicators = indicators.transform;
            GameObject inGame = Panel("InGame", canvas, false);
            Button(inGame, "PauseButton", () => manager.PauseButton());
            // MenuGame is the only panel that starts active, so the first screen lists Best,
            // TapToPlay and its three buttons.
            GameObject menu = Panel("MenuGame", canvas, true);
            ui.Best = Label("Best", menu);
            ui.TapToPlay = Label("TapToPlay", menu, "Tap to play");
            Button(menu, "GotoShop", () => manager.GotoShop());
            Button(menu, "PressSettingButton", () => manager.PressSettingButton());
            Button(menu, "PressCreditButton", () => manager.PressCreditButton());
            GameObject tutorial = Panel("Tutorial", canvas, false);
            ui.TutorialText = Label("TutorialText", tutorial, "Tap to start");
            GameObject settings = Panel("SettingMenu", canvas, false);
            // The music switch calls Tick and the sound switch calls Sound, each with the new on
            // or off value.
            ui.MusicButton = Switch("MusicButton", settings, (m, value) => m.Tick(value)).transform;
            ui.SoundButton = Switch("SoundButton", settings, (m, value) => m.Sound(value)).transform;
            Button(settings, "PressTutorialButton", () => manager.PressTutorialButton());
            Button(settings, "Reset", () => manager.Reset());
            Button(settings, "PressCloseSettings", () => manager.PressCloseSettings());
            GameObject credits = Panel("CreditsMenu", canvas, false);
            Button(credits, "PressCloseCredits", () => manager.PressCloseCredits());
            GameObject pause = Panel("PauseMenu", canvas, false);
            Button(pause, "PressResume", () => manager.PressResume());
            Button(pause, "PressHomeButton", () => manager.PressHomeButton());
            GameObject revive = Panel("ReviveMenu", canvas, false);
            Button(revive, "ReviveButton", () => manager.ReviveButton());
            Button(revive, "Restart", () => manager.Restart());
            ui.InGame = inGame.transform;
            ui.MenuGame = menu.transform;
            ui.Tutorial = tutorial.transform;
            ui.SettingMenu = settings.transform;
            ui.CreditsMenu = credits.transform;
            ui.PauseMenu = pause.transform;
            ui.ReviveMenu = revive.transform;

            GameObject enemies = Make("Enemies");
            for (int i = 0; i < 3; i++)
            {
                // Each clone copies the police template, including its EnemyController with a
                // SpawnRadius of 30, and is placed under Enemies; since building is in progress it
                // is not woken here.
                GameObject car = (GameObject)Object.Instantiate(police, enemies.transform);
                EnemyController enemy = car.GetComponent<EnemyController>();
                enemy.Camera = camera;
                enemy.Player = player;
                enemy.Indicators = indicators.transform;
                enemy.Explose = explosions.transform;
                // Made inactive before the scene wakes, so these three enemies start with no Awake
                // or Update.
                car.SetActive(false);
                // The clone keeps the arrow's inactive state, so each enemy gets one hidden arrow
                // named "Arrow(Clone)" under Indicators.
                Object.Instantiate(arrow, indicators.transform);
            }

            // One audio source is shared by all five coins.
            AudioSource coinSound = Make("CoinSound").AddComponent<AudioSource>();
            GameObject coins = Make("Coins");
            for (int i = 0; i < 5; i++)
            {
                GameObject coin = Make("Coin", coins, false);
                Collider collider = coin.AddComponent<Collider>();
                // Trigger colliders give OnTriggerEnter instead of OnCollisionEnter, and only
                // against a partner with a Rigidbody, here the player or a police car.
                collider.isTrigger = true;
                collider.size = new Vector3(1.5f, 1.5f, 1.5f);
                coin.AddComponent<ParticleSystem>();
                coin.AddComponent<MeshRenderer>();
                Make("Shine", coin);
                Coin script = coin.AddComponent<Coin>();
                script.CoinSound = coinSound;
                script.Player = player.transform;
            }
            GameObject crash = Make("CrashSound");
            crash.AddComponent<AudioSource>();
            crash.AddComponent<AudioController>();

            // Assigned last, after every object it refers to exists; the static Manager is what
            // Command and Show read.
            manager = Make("GameManager").AddComponent<GameManager>();
            manager.Player = player;
            manager.Camera = camera;
            manager.Indicators = indicators;
            manager.Explosion = explosions;
            manager.Enemies = enemies.transform;
            manager.Coins = coins.transform;
            manager.Plane = plane.transform;
            manager.Arrow = arrow;
            manager.Enemy = police;
            manager.UI = ui;
            manager.NumEnemyInStart = 3;
            manager.TimeUpLevel = 10f;
            Manager = manager;
        }

        static void BuildShop()
        {
            // The stand holds four cars, only Car0 active, and a fifth child, Turntable, which
            // Show skips by counting one child less.
            GameObject stand = Make("Player");
            for (int i = 0; i < 4; i++)
            {
                Make("Car" + i, stand, i == 0);
            }
            Make("Turntable", stand);
            GameObject cube = Make("Cube");
            cube.AddComponent<Animator>();
            GameObject canvas = Make("Canvas");
            Text coin = Label("Coin", canvas);
            GameObject coinHad = Make("CoinHad", canvas);
            coinHad.AddComponent<Animation>();
            GameObject coinBar = Panel("CoinBar", canvas, false);
            GameObject buyTable = Panel("BuyTable", canvas, false);
            GameObject errorTable = Panel("ErrorTable", canvas, false);
            Shop = Make("ShopManager").AddComponent<ShopManager>();
            Shop.Player = stand.transform;
            Shop.Cube = cube.transform;
            Shop.Coin = coin;
            Shop.Cost = Label("Cost", coinBar);
            Shop.CoinBar = coinBar.transform;
            Shop.CoinHad = coinHad.transform;
            Shop.BuyTable = buyTable.transform;
            Shop.ErrorTable = errorTable.transform;
            // Prices by car index: cars 0 and 1 cost 0, car 2 costs 100 and car 3 costs 300.
            Shop.ListCost = new[] { 0, 0, 100, 300 };
            // These method groups bind to the ShopManager just created, so Shop must be assigned
            // before them.
            Shop.NextButton = Button(canvas, "PressNext", Shop.PressNext).transform;
            Shop.Backbutton = Button(canvas, "PressBack", Shop.PressBack).transform;
            Shop.SelectButton = Button(canvas, "SelectCar", Shop.SelectCar).transform;
            Shop.VideoButton = Button(canvas, "RewardVideo", Shop.RewardVideo).transform;
            Shop.BuyButton = Button(canvas, "PressBuyButton", Shop.PressBuyButton).transform;
            // Hidden at start, so press refuses RewardVideo and PressBuyButton until shop code
            // shows them.
            Shop.VideoButton.gameObject.SetActive(false);
            Shop.BuyButton.gameObject.SetActive(false);
            Button(buyTable, "PressYes", Shop.PressYes);
            Button(buyTable, "PressNo", Shop.PressNo);
            Button(errorTable, "Retry", Shop.Retry);
            Button(canvas, "goHome", Shop.goHome);
        }

        /// <summary>
        /// Queues one touch and runs exactly one frame; Step clears the touches at its end, so only
        /// that frame sees the touch.
        /// </summary>
        static void Touch(TouchPhase phase, float x, float y)
        {
            Engine.Now.Touches.Add(new Touch { phase = phase, position = new Vector2(x, y) });
            Engine.Step();
        }

        // Runs one typed command and returns the screen, after a line that says why where it was refused.
        public static string Command(string line)
        {
            // Empty entries are dropped, so extra spaces are ignored, and an empty line gives no
            // words and an empty verb.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            // An argument exists only with exactly two words: "wait 1 2" has none, fails the
            // number test and is refused.
            string arg = words.Length == 2 ? words[1] : null;
            float number;
            // TryParse of a null argument fails; the invariant culture makes "0.5" read the same
            // under any system locale.
            bool isNumber = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            // Outside GamePlay no switch is picked, so music and sound in the Shop are refused as
            // not shown.
            Transform toggle = Scene != "GamePlay" ? null : verb == "music" ? Manager.UI.MusicButton : verb == "sound" ? Manager.UI.SoundButton : null;
            if (words.Length == 1 && verb == "tap")
            {
                // At 1080 by 1920 this touches the point (810, 480).
                Touch(TouchPhase.Began, Screen.width * 0.75f, Screen.height * 0.25f);
            }
            else if (words.Length == 1 && verb == "space")
            {
                Engine.Now.Keys.Add(KeyCode.Space);
                Engine.Step();
            }
            else if (verb == "wait" && isNumber && number >= 0f)
            {
                // Counts frames, not seconds of game time: "wait 0.5" runs 30 frames, "wait 0.005"
                // rounds to none, and with a time scale below 1 the game clock advances less than
                // the number given.
                for (int i = (int)Math.Round(number / Engine.Frame); i > 0; i--)
                {
                    Engine.Step();
                }
            }
            else if (verb == "swipe" && isNumber)
            {
                // The finger moves 20 pixels a frame.
                int frames = Math.Max(1, (int)Math.Ceiling(Math.Abs(number) / 20f));
                // For "swipe -50" there are 3 steps, moving the finger from x 540 to about 523,
                // 507 and 490 before ending at 490, five frames in all; "swipe 0" still runs one
                // Moved frame.
                Touch(TouchPhase.Began, Screen.width / 2f, Screen.height / 2f);
                for (int i = 1; i <= frames; i++)
                {
                    Touch(TouchPhase.Moved, Screen.width / 2f + number * i / frames, Screen.height / 2f);
                }
                Touch(TouchPhase.Ended, Screen.width / 2f + number, Screen.height / 2f);
            }
            else if (verb == "press" && arg != null && Buttons.ContainsKey(arg) && Buttons[arg].Shown.activeInHierarchy)
            {
                // The press runs between frames, then one frame runs so its effects show on the
                // returned screen.
                Buttons[arg].Press();
                Engine.Step();
            }
            else if (toggle != null && toggle.gameObject.activeInHierarchy && (arg == "on" || arg == "off"))
            {
                // Accepted only while the switch is shown, that is while its SettingMenu panel is
                // active.
                toggle.GetComponent<Toggle>().isOn = arg == "on";
                Engine.Step();
            }
            else if (words.Length != 1 || verb != "show")
            {
                return (verb == "press" || verb == "music" || verb == "sound" ? "not shown: " : "unknown command: ") + line + Environment.NewLine + Show();
            }
            // A lone "show" ends here too, returning the screen with no frame run.
            return Show();
        }

        static string Heading(Transform transform)
        {
            // atan2(x, z) gives degrees clockwise from +z. Adding 360 and taking the remainder
            // maps -90, facing -x, to 270, and F0 rounding can print 359.6 as "360".
            Vector3 forward = transform.forward;
            return ((Math.Atan2(forward.x, forward.z) * Mathf.Rad2Deg + 360.0) % 360.0).ToString("F0", CultureInfo.InvariantCulture);
        }

        static string List(string title, Transform parent)
        {
            // Children are filtered by their own active flag; a list with no such child prints
            // just its title.
            return " | " + title + ":" + string.Concat(parent.Children.Where(c => c.gameObject.activeSelf).Select(c => " " + c.position));
        }

        // The scene, shown panels and buttons, texts, then the cars, coins, arrows and explosions.
        public static string Show()
        {
            string screen = Scene
                + " | panels:" + string.Concat(Panels.Where(p => p.activeInHierarchy).Select(p => " " + p.name))
                + " | buttons:" + string.Concat(Buttons.Where(b => b.Value.Shown.activeInHierarchy).Select(b => " " + b.Key))
                + " |" + string.Concat(Texts.Where(t => t.gameObject.activeInHierarchy).Select(t => " " + t.gameObject.name + " \"" + t.text + "\""));
            if (Scene == "Shop")
            {
                // Counting one child less leaves out the Turntable, the last child; First throws
                // if none of the four cars is active.
                int car = Enumerable.Range(0, Shop.Player.childCount - 1).First(i => Shop.Player.GetChild(i).gameObject.activeSelf);
                return screen + Environment.NewLine + "car " + car + " heading " + Heading(Shop.Player)
                    + (Shop.CoinHad.GetComponent<Animation>().isPlaying ? " | coin warning" : "");
            }
            Transform player = Manager.Player.transform;
            // The player's first child is taken as its car model and printed by name, or "-" when
            // the player has none, as when built above.
            Transform model = player.Children.FirstOrDefault();
            return screen + Environment.NewLine + "car " + (model == null ? "-" : model.gameObject.name) + " at " + player.position
                + " heading " + Heading(player) + (player.gameObject.activeSelf ? "" : " wrecked") + List("coins", Manager.Coins)
                + List("police", Manager.Enemies) + List("arrows", Manager.UI.Indicators) + List("explosions", Manager.Explosion.transform);
        }
    }
}
