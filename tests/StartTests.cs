/*
 * Checks first-start behaviour and several smaller pieces in isolation. The scene tests create a
 * Play, load the start scene, and then read the preferences, the language manager, the store, the
 * start-screen mouse and the music source. The remaining tests call event, purchase, app-state,
 * preference and level XML code directly. Preferences persist within one Play but start empty in
 * each new one, which the defaults and music tests rely on.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Store;
using Assets.Scripts.XMLEntities;
using GoogleMobileAds.Api;
using GooglePlayGames.Native;
using SmartLocalization;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartWritesDefaultsPicksLanguageAndLoadsStore()
        {
            using (var play = new Play())
            {
                // On an empty preference store, loading the start scene writes the defaults, loads
                // English and fills the store with ten products.
                play.Run("scene StartScene");
                Assert.True(PlayerPrefsManager.Sound);
                Assert.True(PlayerPrefsManager.Music);
                Assert.Equal(0.6f, PlayerPrefsManager.Volume);
                Assert.True(PlayerPrefsManager.RecordGame);
                Assert.Equal("en", LanguageManager.Instance.LoadedLanguage);
                Assert.Equal(10, MiceInvasionStore.Instance.GetProducts.Count);
            }
        }

        [Fact]
        public void DefaultsAreWrittenOnlyOnce()
        {
            using (var play = new Play())
            {
                play.Run("scene StartScene");
                // Values changed after the first load must survive a second load, which shows
                // defaults are written only when absent.
                PlayerPrefsManager.Volume = 0.2f;
                PlayerPrefsManager.Music = false;
                play.Run("scene StartScene");
                Assert.Equal(0.2f, PlayerPrefsManager.Volume);
                Assert.False(PlayerPrefsManager.Music);
            }
        }

        [Fact]
        public void StartMouseTurnsAtItsBounds()
        {
            using (var play = new Play())
            {
                play.Run("scene StartScene");
                var mouse = Play.Get<StartMouseScirpt>("StartMouse");
                // Starts from opposite extremes so the first frame sets both.
                float min = float.MaxValue, max = float.MinValue;
                int turns = 0, direction = mouse.Direction;
                for (int i = 0; i < 200; i++)
                {
                    play.Run("frames 1");
                    float x = mouse.transform.localPosition.x;
                    min = Math.Min(min, x);
                    max = Math.Max(max, x);
                    // A turn is counted whenever Direction differs from its value on the previous
                    // frame.
                    turns += mouse.Direction != direction ? 1 : 0;
                    direction = mouse.Direction;
                }
                // Over 200 single frames the mouse must reverse at least twice, and its local x
                // must reach near both ends: a maximum between 16 and 16.6 and a minimum between
                // 1.4 and 2.
                Assert.True(turns >= 2);
                Assert.InRange(max, 16f, 16.6f);
                Assert.InRange(min, 1.4f, 2f);
            }
        }

        [Fact]
        public void MusicPlaysAtTheStoredVolumeOnlyWhenOn()
        {
            using (var play = new Play())
            {
                // On a fresh player the defaults are written first, so music starts at volume 0.6.
                Assert.Contains("AudioSource: playing music at volume 0.6", play.Run("scene StartScene"));
                Assert.True(UnityEngine.Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().isPlaying);
            }
            using (var play = new Play())
            {
                // Defaults are written ahead of the scene load, so switching music off is kept and
                // the log shows no playing line.
                PlayerPrefsManager.FirstTimeLoad();
                PlayerPrefsManager.Music = false;
                Assert.DoesNotContain("playing music", play.Run("scene StartScene"));
            }
        }

        [Fact]
        public void SceneEventsCallTheirSubscribers()
        {
            // No Play is used; SceneEvent.Instance is driven directly. The list records calls in
            // order, so the expected array also checks that each Call method raises only its own
            // event and passes the enum value through.
            var calls = new System.Collections.Generic.List<string>();
            SceneEvent.Instance.SceneLoaded += show => calls.Add("loaded " + show);
            SceneEvent.Instance.PlayVideoAds += () => calls.Add("play");
            SceneEvent.Instance.RequestVideoAds += () => calls.Add("request");
            SceneEvent.Instance.OpenRateUsLink += () => calls.Add("rate");
            SceneEvent.Instance.CallSceneLoad(AdsShowEnum.Hide);
            SceneEvent.Instance.CallPlayVideoAds();
            SceneEvent.Instance.CallRequestVideoAds();
            SceneEvent.Instance.CallOpenRateUsLink();
            Assert.Equal(new[] { "loaded Hide", "play", "request", "rate" }, calls);
        }

        /// <summary>
        /// Test double that records whether FinishPurchase was called; it always reports the sample
        /// purchased SKU.
        /// </summary>
        private class PurchaseResult : IInAppPurchaseResult
        {
            public bool Finished;
            public void FinishPurchase() { Finished = true; }
            public string ProductId { get { return "android.test.purchased"; } }
        }

        [Fact]
        public void DemoPurchaseHandlerChecksTheSkuAndFinishesThePurchase()
        {
            var handler = new GoogleMobileAdsDemoHandler();
            // Only the sample SKU is accepted; a real store id such as shell100 is rejected.
            Assert.True(handler.IsValidPurchase("android.test.purchased"));
            Assert.False(handler.IsValidPurchase("shell100"));
            var result = new PurchaseResult();
            // Finishing must call FinishPurchase on the result and set the static demo output
            // message.
            handler.OnInAppPurchaseFinished(result);
            Assert.True(result.Finished);
            Assert.Equal("Purchase Succeeded! Credit user here.", GoogleMobileAdsDemoScript.OutputMessage);
        }

        [Fact]
        public void UnsupportedAppStateClientRefusesNullAndThrowsItsMessage()
        {
            // A null message is refused in the constructor; otherwise both calls throw
            // NotImplementedException carrying the given message, whatever their arguments.
            Assert.Throws<ArgumentNullException>(() => new UnsupportedAppStateClient(null));
            var client = new UnsupportedAppStateClient("no app state");
            Assert.Equal("no app state", Assert.Throws<NotImplementedException>(() => client.LoadState(0, null)).Message);
            Assert.Equal("no app state", Assert.Throws<NotImplementedException>(() => client.UpdateState(0, new byte[0], null)).Message);
        }

        [Fact]
        public void PreferencesKeepBestStarsAndTheUnlockRules()
        {
            using (new Play())
            {
                // Stars keep the best result: 2 then 1 stays 2, and a later 3 raises it to 3.
                PlayerPrefsManager.LevelCompleted(3, 2);
                PlayerPrefsManager.LevelCompleted(3, 1);
                Assert.Equal(2, PlayerPrefsManager.GetStarsForLevelCompletion(3));
                PlayerPrefsManager.LevelCompleted(3, 3);
                Assert.Equal(3, PlayerPrefsManager.GetStarsForLevelCompletion(3));

                // The private mouse, round shot and shell are open from the start. The officer and
                // chain shot open only after unlocking. The garden scene is open and the kitchen
                // is closed.
                Assert.True(PlayerPrefsManager.IsMouseUnlocked(MouseType.Private));
                Assert.False(PlayerPrefsManager.IsMouseUnlocked(MouseType.Officer));
                PlayerPrefsManager.UnlockMouse(MouseType.Officer);
                Assert.True(PlayerPrefsManager.IsMouseUnlocked(MouseType.Officer));

                Assert.True(PlayerPrefsManager.IsWeaponUnlocked(CannonShot.RoundShot));
                Assert.True(PlayerPrefsManager.IsWeaponUnlocked(CannonShot.Shell));
                Assert.False(PlayerPrefsManager.IsWeaponUnlocked(CannonShot.ChainShot));
                PlayerPrefsManager.UnlockWeapon(CannonShot.ChainShot);
                Assert.True(PlayerPrefsManager.IsWeaponUnlocked(CannonShot.ChainShot));

                Assert.True(PlayerPrefsManager.IsFightSceneOpen(FightSceneEnum.Garden));
                Assert.False(PlayerPrefsManager.IsFightSceneOpen(FightSceneEnum.Kitchen));
            }
        }

        [Fact]
        public void LevelXmlRoundTripsAndMissingOrBrokenFilesGiveNull()
        {
            using (var play = new Play())
            {
                // Sets level-wide and current-state fields, one information of each kind and one
                // wave holding one mouse, so the round trip covers every element type.
                var level = new Level("level7", 7) { CurrentScore = 420, CatLives = 100, CurrentCatLives = 55, CurrentCatPosition = new Vector3(4, 3, 0) };
                level.Informations.Add(new Unit(2, MouseType.Sergeant));
                level.Informations.Add(new Shot(1, 2));
                level.Informations.Add(new Story("Story.Level1", 3, "Story.Level1.Detail", "Images/Comics/comics_1"));
                var wave = new Wave(4) { HasBonus = true, CurrentPosition = new Vector3(1, 30, 0) };
                wave.Mice.Add(new MouseFigure(3, 2, MouseType.Officer, 12.5f));
                level.Waves.Add(wave);
                string file = Path.Combine(play.DataFolder, "level.xml");
                // Written into the player's data folder, which Dispose deletes.
                XMLHelper.Serialize(level, file);

                Level read = XMLHelper.DeserializeObject<Level>(file);
                Assert.Equal(420, read.CurrentScore);
                Assert.Equal(55, read.CurrentCatLives);
                Assert.Equal(new Vector3(4, 3, 0), read.CurrentCatPosition);
                // The list is read back as its base type, so this checks each concrete type
                // survives. The Unit's title key follows its mouse type, and the Shot built from 1
                // and 2 yields the chain-shot detail key.
                Assert.Equal(new[] { typeof(Unit), typeof(Shot), typeof(Story) }, read.Informations.Select(i => i.GetType()));
                Assert.Equal("Tutorial.Sergeant", read.Informations[0].GetTitleKey());
                Assert.Equal("Tutorial.ChainShot.Detail", read.Informations[1].GetDescriptionKey());
                MouseFigure mouse = read.Waves.Single().Mice.Single();
                Assert.Equal((3, 2, MouseType.Officer, 12.5f), (mouse.Col, mouse.Row, mouse.Type, mouse.CurrentHealth));
                Assert.True(read.Waves[0].HasBonus);

                // A missing file, malformed XML and a missing resource all give null instead of
                // throwing, while the bundled level1 resource loads with three waves.
                Assert.Null(XMLHelper.DeserializeObject<Level>(Path.Combine(play.DataFolder, "none.xml")));
                File.WriteAllText(file, "<level><broken");
                Assert.Null(XMLHelper.DeserializeObject<Level>(file));
                Assert.Null(XMLHelper.DeserializeFromResources<Level>("Levels/none"));
                Assert.Equal(3, XMLHelper.DeserializeFromResources<Level>("Levels/level1").Waves.Count);
            }
        }
    }
}
