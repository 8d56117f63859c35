/*
 * Drives the in-game store and the boards that sell during a fight. Purchases are unpaid by
 * default, so clicking a product shows the error board and changes no preference.
 * StoreInventory.PayNextPurchase lets the next purchase succeed, after which the product is
 * applied and marked, and the achievement is earned. Prefs flattens every stored preference into
 * one string, so a test can prove an action left them untouched. The fight tests load a level from
 * the background scene and open a board with a board command. They then read the board's text and
 * click it to see what reaches the result board, the cat and the ammo counts.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Boards;
using Assets.Scripts.Defender;
using Assets.Scripts.Store;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StoreTests
    {
        private static string Prefs()
        {
            // Key=value pairs joined by semicolons in enumeration order; equal strings before and
            // after an action mean nothing was written.
            return string.Join(";", PlayerPrefs.Entries.Select(e => e.Key + "=" + e.Value));
        }

        [Fact]
        public void StoreListsTheProductsAndAnUnpaidPurchaseShowsTheErrorBoard()
        {
            using (var play = new Play())
            {
                // show prints each UI element's path with its text, which the Contains checks
                // below search.
                string shown = play.Run("scene StartScene", "scene StoreScene", "show");
                Assert.Equal(10, Play.Find("Canvas/Panel").transform.childCount);
                Assert.Contains("Canvas/Panel/miceitalian/TitleText: Italian mice", shown);
                Assert.Contains("Canvas/Panel/shell500/TitleText: 500 shells", shown);
                Assert.Contains("Canvas/Panel/shell500/DescriptionText: 500 shells for the strongest shot of the cannon.", shown);
                Assert.Contains("Canvas/Panel/shell1000/PriceText: 3.99", shown);
                // The panel height grows by 340 per product row, giving 3400 for ten products.
                Assert.Equal(10 * 340, Play.Find("Canvas/Panel").GetComponent<RectTransform>().sizeDelta.y);

                string before = Prefs();
                // Neither click was paid for, so the error board appears, the success board stays
                // hidden and the preferences match the earlier snapshot.
                play.Run("click Canvas/Panel/miceitalian", "click Canvas/Panel/shell100");
                Assert.True(Play.Find("Canvas/ErrorBoard").activeSelf);
                Assert.False(Play.Find("Canvas/SuccessBoard").activeSelf);
                Assert.Equal(before, Prefs());
            }
        }

        [Fact]
        public void APaidPurchaseAppliesTheProductMarksItAndEarnsTheAchievement()
        {
            using (var play = new Play())
            {
                play.Run("scene StartScene", "scene StoreScene");
                // Payment covers only the next purchase, so each successful buy below is preceded
                // by its own call.
                StoreInventory.PayNextPurchase();
                play.Run("click Canvas/Panel/miceitalian");
                // A paid uniform sets the mouse uniform and shows its purchased overlay and the
                // success board. It also earns the BoughtItem achievement, and the store records
                // the product as bought.
                Assert.Equal((int)MouseUniformEnum.Italian, PlayerPrefsManager.MouseUniform);
                Assert.True(Play.Find("Canvas/Panel/miceitalian/PurchasedPanel").activeSelf);
                Assert.True(Play.Find("Canvas/SuccessBoard").activeSelf);
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.BoughtItem));
                Assert.True(MiceInvasionStore.Instance.IsThisProductBought(ProductShowcaseEnum.Italian));

                StoreInventory.PayNextPurchase();
                play.Run("click Canvas/Panel/shell200");
                // Shells are consumable: 200 are added and no purchased overlay appears, and the
                // second, unpaid click fails and leaves the count at 200.
                Assert.Equal(200, PlayerPrefsManager.ShellQuantity);
                Assert.False(Play.Find("Canvas/Panel/shell200/PurchasedPanel").activeSelf);
                play.Run("click Canvas/Panel/shell200");
                Assert.Equal(200, PlayerPrefsManager.ShellQuantity);
                Assert.True(Play.Find("Canvas/ErrorBoard").activeSelf);

                // Adverts are hidden only after the removal product has been paid for.
                Assert.False(MiceInvasionStore.Instance.HideAdvert());
                StoreInventory.PayNextPurchase();
                play.Run("click Canvas/Panel/removeadvertising");
                Assert.True(MiceInvasionStore.Instance.HideAdvert());

                // Reloading the store scene restores the overlays from saved state: the Italian
                // uniform shows as bought and Walkdeck does not.
                play.Run("scene StoreScene");
                Assert.True(Play.Find("Canvas/Panel/miceitalian/PurchasedPanel").activeSelf);
                Assert.False(Play.Find("Canvas/Panel/micewalkdeck/PurchasedPanel").activeSelf);
            }
        }

        [Fact]
        public void ProductsMapTheirIdsToSpritesKeysAndShellAmounts()
        {
            // The product id decides the local id, sprite index and localisation keys. For shells
            // it also gives the amount: shell_200 gives 200 and the text "200", while a cat
            // product gives 0 and empty text.
            var shell = new StoreProduct("1.49", "shell_200", "Shell 200", ProductTypeEnum.Consumable, false);
            Assert.Equal((ProductSpriteEnum.Shell_200, 8, "StoreItem.Shell", "StoreItem.Shell.Detail", 200, "200"),
                (shell.LocalID, shell.GetSpriteIndex, shell.GetNameKey, shell.GetDescriptionKey, shell.GetShellQuantitty(), shell.GetShellQuantityText()));
            var cat = new StoreProduct("0.99", "CatHanover", "Cat Hanover", ProductTypeEnum.Durable, false);
            Assert.Equal((ProductSpriteEnum.CatHanover, 4, "StoreItem.CatHanover", 0, ""),
                (cat.LocalID, cat.GetSpriteIndex, cat.GetNameKey, cat.GetShellQuantitty(), cat.GetShellQuantityText()));

            using (new Play())
            {
                MiceInvasionStore store = MiceInvasionStore.Instance;
                // Inside a Play the store maps showcase values to product ids; None matches no
                // product and gives null.
                Assert.Equal("shell100", store.GetProductByLocalId(ProductShowcaseEnum.Shell).ProductId);
                Assert.Equal("micewurzbourg", store.GetProductByLocalId(ProductShowcaseEnum.Wurzbourg).ProductId);
                Assert.Null(store.GetProductByLocalId(ProductShowcaseEnum.None));
            }
        }

        [Fact]
        public void UniformsAreAvailableOnlyWhenBought()
        {
            using (new Play())
            {
                var uniform = new GameObject("uniform").AddComponent<SettingUniform>();
                // Index 0 is available without a purchase. Index 1, the Italian uniform, stays
                // unavailable until its product is flagged bought, after which the same call
                // reports it available and selected. With false as the first argument the entry is
                // a cat, here the French cat with sprite 5, and it is unavailable.
                uniform.SetUniform(true, 0, 1);
                Assert.True(uniform.IsAvailable);
                Assert.False(uniform.IsSelected);
                uniform.SetUniform(true, 1, 1);
                Assert.False(uniform.IsAvailable);
                Assert.Equal("Italian mice", uniform.Title);
                Assert.Equal(0, uniform.GetSpriteIndex);
                MiceInvasionStore.Instance.GetProducts.Single(p => p.LocalID == ProductSpriteEnum.MiceItalian).Bought = true;
                uniform.SetUniform(true, 1, 1);
                Assert.True(uniform.IsAvailable && uniform.IsSelected);
                uniform.SetUniform(false, 1, 0);
                Assert.Equal(("French cat", false, 5), (uniform.Title, uniform.IsAvailable, uniform.GetSpriteIndex));
            }
        }

        [Fact]
        public void TheBuyBoardOffersTheShowcaseAtTheEndAndAnswersUnpaid()
        {
            using (var play = new Play())
            {
                // The Walkdeck bonus board is opened mid-fight; clicking it hands that showcase to
                // the result board.
                play.Run("scene StartScene", "scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "board bonus Walkdeck");
                Assert.Contains("A new uniform for the mice", play.Run("show InfoBox/BonusBoard"));
                play.Run("click InfoBox/BonusBoard");
                Assert.Equal(ProductShowcaseEnum.Walkdeck, Play.Get<ResultBoard>("InfoBox/ResultBoard").ProductShowCase);
                // When the cat dies, two frames later the buy board replaces the defender, titled
                // for the uniform and priced 0.99.
                SceneObjectsKeeper.Singleton.CatDefender.ReceiveDamage(100);
                play.Run("frames 2");
                Assert.True(Play.Find("InfoBox/BuyBoard").activeSelf);
                Assert.False(Play.Find("Defender").activeSelf);
                Assert.Equal("New uniform", Play.Get<Text>("InfoBox/BuyBoard/Title").text);
                Assert.Equal("0.99", Play.Get<Text>("InfoBox/BuyBoard/Price").text);
                // An unpaid click on the buy board shows the error board and leaves the uniform at
                // 0.
                play.Run("click InfoBox/BuyBoard");
                Assert.True(Play.Find("InfoBox/ErrorBoard").activeSelf);
                Assert.Equal(0, PlayerPrefsManager.MouseUniform);
            }
        }

        [Fact]
        public void RateUsAfterLevelFiveOpensTheStorePageOnceAndThenShowsTheResult()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.TutorialShown(5);
                play.Run("scene StartScene", "level 5");
                play.Fight();
                // After the first level-five fight the rate-us board stands in for the result
                // board, and the recording is paused.
                Assert.NotNull(Play.Find("InfoBox").transform.Find("RateUsBoard"));
                Assert.False(Play.Find("InfoBox/ResultBoard").activeSelf);
                Assert.True(Everyplay.IsPaused());
                // Rating opens the store page and records that the question was asked. It also
                // removes the board, shows the result and resumes the recording.
                string log = play.Run("click InfoBox/RateUsBoard/RateButton");
                Assert.Contains("Application.OpenURL: market://details?id=", log);
                Assert.True(PlayerPrefsManager.RateUsQuestion);
                Assert.Null(Play.Find("InfoBox").transform.Find("RateUsBoard"));
                Assert.True(Play.Find("InfoBox/ResultBoard").activeSelf);
                Assert.False(Everyplay.IsPaused());
                play.Run("frames 300");
                // After 300 more frames the level holds between one and three stars.
                Assert.InRange(PlayerPrefsManager.GetStarsForLevelCompletion(5), 1, 3);

                // On the second fight RateUsQuestion is already true, so the result board shows
                // directly.
                play.Run("level 5");
                play.Fight();
                Assert.Null(Play.Find("InfoBox").transform.Find("RateUsBoard"));
                Assert.True(Play.Find("InfoBox/ResultBoard").activeSelf);
            }
        }

        [Fact]
        public void TheShellBonusAddsShellsAndHandsItsOfferToTheResultBoard()
        {
            using (var play = new Play())
            {
                // Starting from 4 lets the bonus be read off the difference: for example, a stored
                // 9 means 5 were added, which must lie between 2 and 7 and appear on the ammo
                // button and in the description.
                PlayerPrefsManager.ShellQuantity = 4;
                play.Run("scene StartScene", "scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "board bonus Shell");
                // While the bonus board is up, the game is stopped and the defender hidden. The
                // click resumes play, destroys the board and passes the shell offer to the result
                // board.
                Assert.True(GameManager.IsGameStopped);
                Assert.False(Play.Find("Defender").activeSelf);
                int added = PlayerPrefsManager.ShellQuantity - 4;
                Assert.InRange(added, 2, 7);
                Assert.Equal(4 + added, Play.Get<CannonAmmoScript>("InfoBox/AmmoBox/ButtonShell").Quantity);
                Assert.Equal("You got " + added + " x Shell!", Play.Get<Text>("InfoBox/BonusBoard/Description").text);
                play.Run("click InfoBox/BonusBoard");
                Assert.False(GameManager.IsGameStopped);
                Assert.True(Play.Find("Defender").activeSelf);
                Assert.Null(Play.Find("InfoBox").transform.Find("BonusBoard"));
                Assert.Equal(ProductShowcaseEnum.Shell, Play.Get<ResultBoard>("InfoBox/ResultBoard").ProductShowCase);

                // Selecting shells and tapping twice fires two of them, and the third word of the
                // next bonus text is its amount. Example: added 5 and more 3 give 4 + 5 - 2 + 3 =
                // 10.
                play.Run("click InfoBox/AmmoBox/ButtonShell", "frames 30", "tap 9 3", "frames 60", "tap 9 3", "board bonus Shell");
                int more = int.Parse(Play.Get<Text>("InfoBox/BonusBoard/Description").text.Split(' ')[2]);
                Assert.Equal(4 + added - 2 + more, Play.Get<CannonAmmoScript>("InfoBox/AmmoBox/ButtonShell").Quantity);
            }
        }

        [Fact]
        public void TheVideoBonusGrantsLivesOrAmmoAfterTheAdAndCancelJustResumes()
        {
            using (var play = new Play())
            {
                // Accepting the video offer shows the ad and raises both maximum and current
                // health from 100 to 120. The label follows, and play resumes with the cat active.
                play.Run("scene StartScene", "scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "board video Life 20");
                Assert.Equal("Watch a video and the cat gets 20 more lives.", Play.Get<Text>("InfoBox/VideoBonusBoard/Description").text);
                Assert.Contains("Advertisement: video shown", play.Run("click InfoBox/VideoBonusBoard/OkButton"));
                Defender cat = SceneObjectsKeeper.Singleton.CatDefender;
                Assert.Equal((120f, 120f), (cat.MaxCatHealth, cat.Health));
                Assert.Equal("120/120", Play.Get<Text>("InfoBox/Health").text);
                Assert.False(GameManager.IsGameStopped);
                Assert.True(cat.gameObject.activeSelf);

                play.Run("board video GrapeShot 3");
                Assert.Equal("Watch a video and get 3 x Grape shot.", Play.Get<Text>("InfoBox/VideoBonusBoard/Description").text);
                // Cancelling grants nothing and only resumes play; a second offer that is accepted
                // grants the three grape shots.
                play.Run("click InfoBox/VideoBonusBoard/CancelButton");
                Assert.Equal(0, cat.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity);
                Assert.False(GameManager.IsGameStopped);
                play.Run("board video GrapeShot 3", "click InfoBox/VideoBonusBoard/OkButton");
                Assert.Equal(3, cat.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity);
            }
        }
    }
}
