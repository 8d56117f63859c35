// The host's command runner: loads scenes, steps frames and delivers the player's taps, keys and
// button presses (see README). It starts the score service stand-in unless SCORE_SERVICE names one.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Boards;
using ScoreService;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Reads commands one line at a time and turns them into engine calls. After each input command
    /// it steps one frame, so the game reacts before the next line is read.
    /// </summary>
    public class Host : IDisposable
    {
        private readonly TextWriter output;
        private readonly ScoreServer scoreServer;

        /// <summary>
        /// The constructor order matters: Engine.Out is set first so that anything written while
        /// scenes build goes to the same writer, and Register must run before any scene can load.
        /// </summary>
        public Host(TextWriter output)
        {
            this.output = output;
            Engine.Out = output;
            Scenes.Register();
            // GAME_SEED is optional. When set, it must be an invariant-culture integer; otherwise
            // int.Parse throws from the constructor. A fixed seed makes UnityEngine.Random repeat
            // the same sequence on each run.
            string seed = Environment.GetEnvironmentVariable("GAME_SEED");
            if (!string.IsNullOrEmpty(seed))
            {
                UnityEngine.Random.InitState(int.Parse(seed, CultureInfo.InvariantCulture));
            }
            // Without SCORE_SERVICE, the host starts its own ScoreServer and uses that server's
            // address. When the variable is set, scoreServer stays null.
            string service = Environment.GetEnvironmentVariable("SCORE_SERVICE");
            if (string.IsNullOrEmpty(service))
            {
                scoreServer = new ScoreServer();
                service = scoreServer.Address;
            }
            // serviceAddress is static, so this one address serves every ScoreScript in every
            // scene.
            ScoreScript.serviceAddress = service;
        }

        /// <summary>
        /// Commands run until the reader returns null at end of input, and only then does the
        /// engine quit.
        /// </summary>
        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            Engine.Quit();
        }

        public void Execute(string line)
        {
            // Splitting on spaces with empty entries removed turns "  tap 9  16 " into ["tap",
            // "9", "16"].
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            // Each command is echoed before it runs, so its output and any error follow directly
            // under it.
            output.WriteLine("> " + line.Trim());
            try
            {
                Command(words);
            }
            catch (Exception e)
            {
                // The inner exception's message is preferred when one exists. Because the
                // exception is caught here, one failing command never stops Run.
                output.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }

        private void Command(string[] words)
        {
            // The argument is null when the line has only a command word. Commands that parse it
            // then throw, and Execute reports the error.
            string argument = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "scene":
                    Engine.LoadScene(argument);
                    Engine.Settle();
                    break;
                case "frames":
                    // A count of zero or less steps no frames at all.
                    for (int i = int.Parse(argument, CultureInfo.InvariantCulture); i > 0; i--)
                    {
                        Engine.Frame();
                    }
                    break;
                case "tap":
                    // World units are converted to screen pixels. For example, "tap 9 16" with a
                    // PixelsPerUnit of 100 taps at (900, 1600). A missing y value throws, because
                    // words[2] does not exist.
                    Input.Tap(new Vector3(Number(argument) * Camera.PixelsPerUnit, Number(words[2]) * Camera.PixelsPerUnit));
                    Engine.Frame();
                    break;
                case "key":
                    // The key name is matched case-sensitively, unlike the help type below.
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    Engine.Frame();
                    break;
                case "click":
                    // Only an active object can be clicked. Invoking onClick runs the button's
                    // listeners, the same ones Press wires up in the scenes.
                    Find(argument, true).GetComponent<Button>().onClick.Invoke();
                    Engine.Frame();
                    break;
                case "set":
                    // The value is made of the remaining words joined by single spaces, so runs of
                    // spaces inside a typed value collapse to one.
                    Set(Find(argument, true), string.Join(" ", words.Skip(2)));
                    Engine.Frame();
                    break;
                case "level":
                    // Level mode turns survival off before loading. If the level has comics,
                    // ComicsScene opens first; otherwise LoadingScene does, which goes straight on
                    // to Level01.
                    int level = int.Parse(argument, CultureInfo.InvariantCulture);
                    GameManager.IsSurvival = false;
                    GameManager.LevelNumber = level;
                    Load(ComicsController.AnyComicsForThisLevel(level) ? "ComicsScene" : "LoadingScene");
                    break;
                case "help":
                    // The help type is matched case-insensitively.
                    HelpController.HelpType = (HelpTypeEnum)Enum.Parse(typeof(HelpTypeEnum), argument, true);
                    Load("HelpScene");
                    break;
                case "board":
                    Board(argument, words.Skip(2).ToArray());
                    break;
                case "show":
                    Show(argument);
                    break;
                case "where":
                    // Unlike click and set, "where" also finds inactive objects and reports
                    // whether each one is active.
                    GameObject found = Find(argument, false);
                    output.WriteLine(argument + ": " + found.transform.position + (found.activeInHierarchy ? " active" : " inactive"));
                    break;
                case "prefs":
                    foreach (var entry in PlayerPrefs.Entries)
                    {
                        output.WriteLine(entry.Key + " = " + Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
                    }
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void Load(string scene)
        {
            Application.LoadLevel(scene);
            Engine.Settle();
        }

        private static void Set(GameObject target, string value)
        {
            // A slider takes the value as an invariant-culture float; any other object must have
            // an InputField. In Unity, GetComponent returns null when the component is missing, so
            // an object with neither throws, and Execute reports the error.
            Slider slider = target.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value = Number(value);
            }
            else
            {
                target.GetComponent<InputField>().text = value;
            }
        }

        /// <summary>The openers this code lacks: the game stops, the cat is hidden and the board goes
        /// into InfoBox.</summary>
        private void Board(string kind, string[] values)
        {
            // Singleton is null outside a scene that built a SceneObjectsKeeper, so the cat is
            // null too.
            Defender cat = SceneObjectsKeeper.Singleton != null ? SceneObjectsKeeper.Singleton.CatDefender : null;
            // Because this method sets IsGameStopped, a second "board" command during the same
            // fight prints "no running fight".
            if (Application.loadedLevelName != "Level01" || GameManager.IsGameStopped || cat == null)
            {
                output.WriteLine("no running fight");
                return;
            }
            GameManager.IsGameStopped = true;
            cat.gameObject.SetActive(false);
            GameObject board;
            // Only "bonus" selects the bonus board. Any other kind is treated as the video board
            // and needs two values: a bonus type and an integer amount.
            if (kind == "bonus")
            {
                board = (GameObject)Object.Instantiate(Scenes.BonusBoardPrefab);
                BonusBoard bonus = board.GetComponent<BonusBoard>();
                bonus.selectedShowcase = (ProductShowcaseEnum)Enum.Parse(typeof(ProductShowcaseEnum), values[0], true);
                bonus.CatDefender = cat.gameObject;
            }
            else
            {
                board = (GameObject)Object.Instantiate(Scenes.AdsBonusBoardPrefab);
                AdsBonusBoard video = board.GetComponent<AdsBonusBoard>();
                video.BonusType = (VideoBonusEnum)Enum.Parse(typeof(VideoBonusEnum), values[0], true);
                video.Amount = int.Parse(values[1], CultureInfo.InvariantCulture);
                video.Inicialize();
            }
            // The copy gets a fixed name so that paths such as InfoBox/BonusBoard reach it in
            // show, where and click.
            board.name = kind == "bonus" ? "BonusBoard" : "VideoBonusBoard";
            // Passing false keeps the prefab's local layout instead of its world placement.
            board.transform.SetParent(GameObject.Find("InfoBox").transform, false);
            Engine.Settle();
        }

        private void Show(string path)
        {
            // Inactive roots and everything under them are skipped.
            foreach (GameObject root in Engine.RootObjects.Where(r => r.activeInHierarchy))
            {
                ShowTexts(root.transform, root.name, path);
            }
        }

        private void ShowTexts(Transform t, string fullPath, string under)
        {
            Text text = t.GetComponent<Text>();
            // The path filter matches "InfoBox" itself and "InfoBox/Score", but not "InfoBoxOld".
            // A null path lets every text through.
            bool inside = under == null || fullPath == under || fullPath.StartsWith(under + "/");
            if (inside && text != null && text.enabled)
            {
                // Line breaks become " / ", so each text prints on a single output line.
                output.WriteLine(fullPath + ": " + text.text.Replace(Environment.NewLine, " / ").Replace("\n", " / "));
            }
            // Recursion also passes through objects outside the path, so that deeper matches are
            // still found. A child that is not activeSelf is skipped along with its whole subtree,
            // so only texts that are active in the hierarchy print.
            foreach (Transform child in t)
            {
                if (child.gameObject.activeSelf)
                {
                    ShowTexts(child, fullPath + "/" + child.name, under);
                }
            }
        }

        /// <summary>The object at a scene path, from a root object; inactive ones only when asked.</summary>
        private static GameObject Find(string path, bool activeOnly)
        {
            // With a count of 2, "InfoBox/ResultBoard/Title" splits into the root name "InfoBox"
            // and "ResultBoard/Title", which Transform.Find then resolves below that root.
            string[] parts = path.Split(new[] { '/' }, 2);
            // Several roots can share a name. The first one that holds the path, and is active
            // when that is required, wins.
            foreach (GameObject root in Engine.RootObjects.Where(r => r.name == parts[0]))
            {
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null && (!activeOnly || t.gameObject.activeInHierarchy))
                {
                    return t.gameObject;
                }
            }
            throw new ArgumentException("no " + (activeOnly ? "active " : string.Empty) + "object at " + path);
        }

        public void Dispose()
        {
            // scoreServer is null when SCORE_SERVICE gave an outside address, and that service is
            // not disposed here.
            if (scoreServer != null)
            {
                scoreServer.Dispose();
            }
        }
    }
}
