/*
 * Tests the menu scenes through Play's commands: the first-run sign-in question, the achievements
 * list, settings and the uniform choice, and the help pages. Each test reads back the scene's
 * objects and the stored player prefs. Clearing all prefs, or resetting the engine together with
 * GameCenter's static instance, brings back a first start or a fresh app start inside one test.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void SignInQuestionStoresTheAnswerAndIsNotAskedAgain()
        {
            using (var play = new Play())
            {
                // Cleared prefs make StartScene redirect to SignInScene, which shows the question.
                PlayerPrefs.DeleteAll();
                Assert.Contains("Canvas/Question: Do you want to sign in to Play Games to keep your scores and achievements?",
                    play.Run("scene StartScene", "show"));
                Assert.Equal("SignInScene", Application.loadedLevelName);
                // Yes signs in, returns to StartScene and stores automatic sign-in, so the
                // question is not shown again.
                Assert.Contains("Social: signed in", play.Run("click Canvas/YesButton"));
                Assert.Equal("StartScene", Application.loadedLevelName);
                Assert.True(GameCenter.Instance.GetIsSignedIn);
                Assert.True(PlayerPrefsManager.AutomaticSignIn);
                Assert.False(PlayerPrefsManager.ShowSignInPage);

                // The engine is reset and GameCenter's static instance field is cleared, as on a
                // fresh app start. StartScene then signs in by itself because of the stored
                // answer.
                Engine.Reset();
                typeof(GameCenter).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                Assert.Contains("Social: signed in", play.Run("scene StartScene"));
                Assert.Equal("StartScene", Application.loadedLevelName);
            }
            using (var play = new Play())
            {
                PlayerPrefs.DeleteAll();
                // No also returns to StartScene and stores the answer without signing in. Later
                // visits to StartScene stay there.
                play.Run("scene StartScene", "click Canvas/NoButton");
                Assert.Equal("StartScene", Application.loadedLevelName);
                Assert.False(GameCenter.Instance.GetIsSignedIn);
                Assert.False(PlayerPrefsManager.AutomaticSignIn);
                Assert.False(PlayerPrefsManager.ShowSignInPage);
                play.Run("scene StartScene");
                Assert.Equal("StartScene", Application.loadedLevelName);
            }
        }

        [Fact]
        public void AchievementsScreenHasARowForEachWithGreyIconsWhileUnearned()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.AchievementFullFilled(AchievementsEnum.KillOfficer);
                string shown = play.Run("scene AchievementsScene", "show");
                // The panel has one row for each value of AchievementsEnum.
                Assert.Equal(Enum.GetValues(typeof(AchievementsEnum)).Length, Play.Find("Canvas/Panel").transform.childCount);
                Assert.Contains("Canvas/Panel/KillOfficer/TitleText: No orders", shown);
                Assert.Contains("Canvas/Panel/SurvivalScore/DescriptionText: Reach 25000 points in survival.", shown);
                // An earned achievement's icon is white, while an unearned one is greyed to (105,
                // 105, 105).
                Assert.Equal(Color.white, Play.Get<Image>("Canvas/Panel/KillOfficer/ItemImage").color);
                Assert.Equal(new Color32(105, 105, 105, 255), (Color32)Play.Get<Image>("Canvas/Panel/KillDrummer/ItemImage").color);
                Assert.Equal("07", Play.Get<Image>("Canvas/Panel/KillOfficer/ItemImage").sprite.name);
            }
        }

        [Fact]
        public void SettingsApplyMusicAtOnceAndSaveOnlyOnSaveOrBack()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.UserName = "Tom";
                play.Run("scene StartScene", "scene SettingsScene");
                AudioSource music = UnityEngine.Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>();
                Assert.Equal(0.6f, Play.Get<Slider>("Canvas/Volume").value);
                Assert.Equal("Tom", Play.Get<InputField>("Canvas/UserName").text);
                Assert.True(Play.Find("Canvas/GameCenterContainer").activeSelf);
                Assert.True(Play.Find("Canvas/RecordingContainer").activeSelf);

                // Turning music off stops the music source at once, and the volume slider sets the
                // source's volume directly. The Music pref itself still reads true until the
                // settings are saved.
                Assert.Contains("AudioSource: music stopped", play.Run("set Canvas/Music 0"));
                play.Run("set Canvas/Volume 0.3", "set Canvas/UserName Jerry", "set Canvas/Sound 0");
                Assert.Equal(0.3f, music.volume);
                Assert.True(PlayerPrefsManager.Music);
                // Loading the settings scene again without saving discards the changes: Volume is
                // back at 0.6 and the name is back to Tom.
                play.Run("scene SettingsScene");
                Assert.Equal(0.6f, PlayerPrefsManager.Volume);
                Assert.Equal("Tom", PlayerPrefsManager.UserName);

                // The Save button stores all four settings and returns to StartScene.
                play.Run("set Canvas/Music 0", "set Canvas/Volume 0.3", "set Canvas/UserName Jerry", "set Canvas/Sound 0", "click Canvas/SaveButton");
                Assert.Equal("StartScene", Application.loadedLevelName);
                Assert.Equal((false, false, 0.3f, "Jerry"), (PlayerPrefsManager.Music, PlayerPrefsManager.Sound, PlayerPrefsManager.Volume, PlayerPrefsManager.UserName));

                // Escape also stores the settings, as the 0.9 volume shows, and leaves for
                // StartScene.
                play.Run("scene SettingsScene", "set Canvas/Volume 0.9", "key Escape");
                Assert.Equal("StartScene", Application.loadedLevelName);
                Assert.Equal(0.9f, PlayerPrefsManager.Volume);

                // Signing in from settings hides the sign-in container.
                play.Run("scene SettingsScene", "click Canvas/GameCenterContainer/SignInButton");
                Assert.True(GameCenter.Instance.GetIsSignedIn);
                Assert.False(Play.Find("Canvas/GameCenterContainer").activeSelf);
            }
        }

        [Fact]
        public void LockedUniformsShowTheStoreBoardAndStayUnselected()
        {
            using (var play = new Play())
            {
                play.Run("scene StartScene", "scene SettingsScene");
                // The mice panel lists the four uniforms in this order, and British is selected at
                // first.
                Assert.Equal(new[] { "British", "Italian", "Walkdeck", "Wurzbourg" },
                    Play.Find("Canvas/MicePanel").GetComponentsInChildren<SettingUniform>().Select(u => u.name));
                Assert.True(Play.Get<SettingUniform>("Canvas/MicePanel/British").IsSelected);
                // Clicking a locked uniform opens the store board and leaves the uniform
                // unselected, so saving keeps the mouse uniform at 0.
                play.Run("click Canvas/MicePanel/Walkdeck");
                Assert.True(Play.Find("Canvas/StoreBoard").activeSelf);
                Assert.Equal("Waldeck mice", Play.Get<Text>("Canvas/StoreBoard/Title").text);
                Assert.False(Play.Get<SettingUniform>("Canvas/MicePanel/Walkdeck").IsSelected);
                play.Run("click Canvas/SaveButton");
                Assert.Equal(0, PlayerPrefsManager.MouseUniform);

                // The Hanover cat is marked as bought in the store, so clicking it selects it
                // without the store board. The selected card sits at scale 1 and the others at
                // 0.8.
                Assets.Scripts.Store.MiceInvasionStore.Instance.GetProducts.Single(p => p.LocalID == ProductSpriteEnum.CatHanover).Bought = true;
                play.Run("scene SettingsScene", "click Canvas/CatPanel/Hanover");
                Assert.False(Play.Find("Canvas/StoreBoard").activeSelf);
                Assert.Equal(Vector3.one, Play.Find("Canvas/CatPanel/Hanover").transform.localScale);
                Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), Play.Find("Canvas/CatPanel/French01").transform.localScale);
                play.Run("click Canvas/SaveButton");
                Assert.Equal((int)CatUniformEnum.Hanover, PlayerPrefsManager.CatUniform);
            }
        }

        [Fact]
        public void HelpPagesShowStatsForUnlockedItemsAndStackTheirCards()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.UnlockMouse(MouseType.Sergeant);
                PlayerPrefsManager.UnlockMouse(MouseType.Drummer);
                PlayerPrefsManager.UnlockWeapon(CannonShot.GrapeShot);
                // Unlocked items show their stats, and locked ones show "???". A locked mouse also
                // shows its Panel/Text object.
                string mice = play.Run("help Mice", "show");
                Assert.Contains("Canvas/Title: Mice", mice);
                Assert.Contains("Canvas/Panel/Sergeant/InfoContainer/InfoIcon4/Text: Health + 30%", mice);
                Assert.Contains("Canvas/Panel/Drummer/InfoContainer/InfoIcon4/Text: Reload - 15%", mice);
                Assert.Contains("Canvas/Panel/Sergeant/InfoContainer/InfoIcon1/Text: 110", mice);
                Assert.Contains("Canvas/Panel/Officer/ItemTitle: ???", mice);
                Assert.True(Play.Find("Canvas/Panel/Officer/Panel/Text").activeSelf);
                Assert.Contains("Canvas/Panel/HelpIconsBoard/InfoContainer/Heart/Text: Health of the mouse", mice);

                string weapons = play.Run("help Weapons", "show");
                Assert.Contains("Canvas/Panel/Shell/InfoContainer/InfoIcon1/Text: 250 / 150", weapons);
                Assert.Contains("Canvas/Panel/GrapeShot/InfoContainer/InfoIcon3/Text: 60%", weapons);
                Assert.Contains("Canvas/Panel/ChainShot/InfoContainer/InfoIcon1/Text: ???", weapons);
                Assert.True(Play.Find("Canvas/Panel/Shell/InfoContainer/InfoIcon4/ImageBonus").activeSelf);
                Assert.Equal("14", Play.Get<Image>("Canvas/Panel/Shell/InfoContainer/InfoIcon4/ImageBonus").sprite.name);

                play.Run("help Controls", "frames 1");
                // The Controls page has four cards, and the first has no Image child. Each card
                // sits below the previous one by that card's Board height plus 40.
                Transform[] cards = Play.Find("Canvas/Panel").transform.Cast<Transform>().ToArray();
                Assert.Equal(4, cards.Length);
                Assert.Null(cards[0].Find("Image"));
                for (int i = 1; i < cards.Length; i++)
                {
                    float board = cards[i - 1].Find("Board").GetComponent<RectTransform>().sizeDelta.y;
                    Assert.Equal(cards[i - 1].localPosition.y - board - 40f, cards[i].localPosition.y);
                }
                // The first card's Board height is 542 + 40 + 70 − (542 − 150) = 260. The 40 is
                // Text.LineHeight, the height the stub gives to one line of text.
                Assert.Equal(542 + Text.LineHeight + 70 - (542 - 150), cards[0].Find("Board").GetComponent<RectTransform>().sizeDelta.y);

                // The tutorials of levels 5, 20 and 3 show the same info texts as the Sergeant,
                // Drummer and GrapeShot help cards above.
                Assert.Contains("InfoBox/Tutorial/Panel/InfoContainer/InfoIcon4/Text: Health + 30%", play.Run("level 5", "show InfoBox/Tutorial"));
                Assert.Contains("InfoBox/Tutorial/Panel/InfoContainer/InfoIcon4/Text: Reload - 15%", play.Run("level 20", "show InfoBox/Tutorial"));
                Assert.Contains("InfoBox/Tutorial/Panel/InfoContainer/InfoIcon3/Text: 60%", play.Run("level 3", "show InfoBox/Tutorial"));
            }
        }
    }
}
