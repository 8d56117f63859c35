/*
 * Checks that every localization key the game looks up has non-empty English text. The key list is
 * built from fixed strings, enum names joined with prefixes and suffixes, store product keys and
 * each level file's information entries, then checked against LanguageManager; a Play session then
 * runs sample levels and its log is checked for missing-text messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Store;
using Assets.Scripts.XMLEntities;
using SmartLocalization;
using Xunit;

namespace Tests
{
    public class WordsTests
    {
        /// <summary>
        /// Joins prefix, each enum name of T and each suffix, so prefix "Tutorial." with suffixes
        /// "" and ".Detail" gives "Tutorial.X" and "Tutorial.X.Detail" for every name X.
        /// </summary>
        private static IEnumerable<string> Names<T>(string prefix, params string[] suffixes)
        {
            return Enum.GetNames(typeof(T)).SelectMany(n => suffixes.Select(s => prefix + n + s));
        }

        [Fact]
        public void EveryKeyTheCodeAsksForHasAnEnglishText()
        {
            using (var play = new Play())
            {
                var keys = new List<string>
                {
                    "Options.AndroidGameCenter", "SignInScene.SignIn", "LevelScene.NextLevel", "LevelScene.GameOver",
                    "LevelScene.NewBestScore", "BonusBoard.NewUniform", "BonusBoard.UniformText", "BonusBoard.WeaponText",
                    "VideoBonusBoard.Title", "VideoBonusBoard.DescriptionLife", "VideoBonusBoard.DescriptionAmmo",
                    "HelpScene.ControlButton", "HelpScene.MiceButton", "HelpScene.WeaponsButton", "Tutorial.Icon.Title",
                };
                // Each word gives two keys, such as "Tutorial.Battle" and
                // "Tutorial.Battle.Detail".
                keys.AddRange(new[] { "Battle", "Controls", "MouseRow", "NewWeapons" }.SelectMany(k => new[] { "Tutorial." + k, "Tutorial." + k + ".Detail" }));
                keys.AddRange(new[] { "Heart", "Weapon", "Reload", "Star" }.Select(k => "Tutorial.IconMouse." + k));
                keys.AddRange(new[] { "Swords", "Reload", "Range", "Star" }.Select(k => "Tutorial.IconWeapon." + k));
                keys.AddRange(Names<CannonShot>("Tutorial.", "", ".Detail"));
                // Any generated key that contains "None" is dropped from the requirement.
                keys.AddRange(Names<MouseType>("Tutorial.", "", ".Detail").Where(k => !k.Contains("None")));
                keys.AddRange(Names<MouseBonusEnum>("MouseBonus.", ""));
                keys.AddRange(Names<AchievementsEnum>("Achievement.", "", ".Detail"));
                keys.AddRange(Names<FightSceneEnum>("SelectBackgroundScene.", ""));
                keys.AddRange(MiceInvasionStore.Instance.GetProducts.SelectMany(p => new[] { p.GetNameKey, p.GetDescriptionKey }));
                // Reads "Levels/level1" up to the level just below NumberOfLevels.
                for (int level = 1; level < GameManager.NumberOfLevels; level++)
                {
                    Level file = XMLHelper.DeserializeFromResources<Level>("Levels/level" + level);
                    keys.AddRange(file.Informations.SelectMany(i => new[] { i.GetTitleKey(), i.GetDescriptionKey() }));
                }
                // Fails with the offending keys if any lookup returns null or empty.
                Assert.Empty(keys.Where(k => string.IsNullOrEmpty(LanguageManager.Instance.GetTextValue(k))));

                foreach (int level in new[] { 1, 16, 31, 46 })
                {
                    play.Run("level " + level);
                }
                // Catches keys asked for at runtime that the list above misses.
                Assert.DoesNotContain("no text for key", play.Log);
            }
        }
    }
}
