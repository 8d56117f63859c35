/*
 * Builds an isolated player for each test. The constructor points the game at a new temporary data
 * folder through environment variables. It then clears the engine, preferences, store inventory
 * and cached singletons, resets the static game fields, and opens a host over a shared log writer.
 * Tests drive the game only through Run, which passes text commands to the host and returns the
 * log written since the previous Run, failing on any exception or error line. Fight and FightEnded
 * build on Run, Find and Get reach scene objects by path, and Dispose tears it all down. All of
 * this is process-wide static state, so the assembly attribute below turns off parallel test runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Store;
using Example;
using Soomla.Store;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh player: a new data folder, no preferences but the sign-in question answered,
    /// a fresh engine and game state, and the host that the commands go through.</summary>
    public sealed class Play : IDisposable
    {
        /// <summary>
        /// A new GUID in compact N form makes the folder unique to this player, so saved scores and
        /// levels never carry over between tests.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter log = new StringWriter();
        private readonly Host host;
        /// <summary>
        /// Length of log text already handed back by Run; each Run returns only what lies beyond
        /// this offset.
        /// </summary>
        private int read;

        public Play()
        {
            Directory.CreateDirectory(data);
            // Set before any scene loads, so the game's data paths resolve into this player's
            // folder.
            Environment.SetEnvironmentVariable("GAME_DATA", data);
            Environment.SetEnvironmentVariable("GAME_SEED", "7");
            Engine.Reset();
            // DeleteAll empties the preferences, and ShowSignInPage is written right after, which
            // leaves the sign-in answer as the only stored preference.
            PlayerPrefs.DeleteAll();
            PlayerPrefsManager.ShowSignInPage = false;
            StoreInventory.Reset();
            // Clears the private static instance field of each class by reflection, so the next
            // Instance access builds a new object against the cleared state. The field must exist
            // under exactly this name, or GetField returns null and the constructor fails with a
            // NullReferenceException.
            foreach (Type type in new[] { typeof(AchievementsRules), typeof(MiceInvasionStore), typeof(GameCenter) })
            {
                type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            // The score modifier is a private static float, so it is reset through reflection as
            // well.
            typeof(GameManager).GetField("_scoreModifierValue", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0f);
            GameManager.IsSurvival = true;
            GameManager.LevelNumber = -1;
            GameManager.FightScene = 2;
            GameManager.IsGameStopped = false;
            GameManager.Score = 0;
            // Created last, after all state is reset; everything the host prints goes into log.
            host = new Host(log);
        }

        public string DataFolder { get { return data; } }

        /// <summary>Everything printed so far.</summary>
        public string Log { get { return log.ToString(); } }

        /// <summary>Runs the commands and returns what was printed since the last run.</summary>
        public string Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                host.Execute(command);
            }
            // Example: if 120 characters were returned before and the log now holds 200, this
            // returns the last 80 and moves read to 200.
            string printed = log.ToString().Substring(read);
            read = log.GetStringBuilder().Length;
            // Checked only on the new slice, so a failure is reported by the Run that produced it.
            Assert.DoesNotContain("Exception in", printed);
            Assert.DoesNotContain("error:", printed);
            return printed;
        }

        /// <summary>The result board or the rate-us board is up.</summary>
        public static bool FightEnded
        {
            // Find throws if ResultBoard is missing, but the rate-us board is looked up with
            // transform.Find, whose null simply means that board is not up.
            get { return Find("InfoBox/ResultBoard").activeSelf || Find("InfoBox").transform.Find("RateUsBoard") != null; }
        }

        /// <summary>Every 13 frames, taps under the lowest standing mouse (while shots last), until
        /// the fight ends, the frames run out or until says so.</summary>
        public void Fight(int shots = int.MaxValue, int maxFrames = 40000, Func<bool> until = null)
        {
            // All three stop conditions are checked before each iteration, and frame grows by 13
            // each time, so the default 40000 allows 3077 iterations (frame 0 through 39988).
            for (int frame = 0; frame < maxFrames && !FightEnded && (until == null || !until()); frame += 13)
            {
                // Gathers the mice of every wave, drops those in the Running state and takes the
                // one with the smallest y; FirstOrDefault gives null when none are left.
                Attacker target = SceneObjectsKeeper.Singleton.Waves.SelectMany(w => w.GetWaveAttackers)
                    .Where(a => a.CurrentState != MouseState.Running).OrderBy(a => a.transform.position.y).FirstOrDefault();
                // shots is decremented only when a target exists, and the post-decrement test lets
                // exactly the given number of taps through.
                if (target != null && shots-- > 0)
                {
                    // The invariant culture keeps a dot as the decimal separator on any machine
                    // locale; the tap goes at the mouse's x and a fixed y of 3.
                    Run("tap " + target.transform.position.x.ToString(CultureInfo.InvariantCulture) + " 3");
                }
                Run("frames 12");
            }
        }

        public static GameObject Find(string path)
        {
            // Splits only at the first slash: the first segment names a root object, and the rest
            // is a nested path for transform.Find. Example: InfoBox/AmmoBox/ButtonShell gives root
            // InfoBox and child path AmmoBox/ButtonShell.
            string[] parts = path.Split(new[] { '/' }, 2);
            // First throws when no root object has that name.
            GameObject root = Engine.RootObjects.First(r => r.name == parts[0]);
            return parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
        }

        public static T Get<T>(string path)
        {
            return Find(path).GetComponent<T>();
        }

        public void Dispose()
        {
            // The host is disposed before the engine reset. The folder is then deleted
            // recursively, and the Exists check skips deletion when it is already gone.
            host.Dispose();
            Engine.Reset();
            if (Directory.Exists(data))
            {
                Directory.Delete(data, true);
            }
        }
    }
}
