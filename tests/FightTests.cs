/*
 * Drives whole matches through Play's text commands (scene loads, clicks, taps, frame steps, key
 * presses) and then checks the game's static state, scene objects, saved files and player prefs.
 * Each test keeps its Play inside a using block, and some open a second one to start over. Some
 * tests use the helpers to build waves and write a saved match for a level before that level is
 * entered. This places mice at exact rows, columns and heights, so damage, bonuses and wave
 * movement can be checked against known numbers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Defender;
using Assets.Scripts.XMLEntities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class FightTests
    {
        /// <summary>
        /// The controller is looked up again on every access, so after a scene load it always
        /// refers to the object in the current scene.
        /// </summary>
        private static WaveController Waves { get { return Play.Get<WaveController>("WaveController"); } }

        /// <summary>
        /// The query is lazy and is evaluated again each time it is enumerated, so it follows mice
        /// that are added or removed between asserts.
        /// </summary>
        private static IEnumerable<Attacker> Mice
        {
            get { return SceneObjectsKeeper.Singleton.Waves.SelectMany(w => w.GetWaveAttackers); }
        }

        /// <summary>
        /// The tests read col back as an attacker's PositionInRow and row as its WaveRowIndex. The
        /// y value becomes the wave's starting height.
        /// </summary>
        private static Wave MakeWave(int id, float y, params (int col, int row, MouseType type)[] mice)
        {
            var wave = new Wave(id) { CurrentPosition = new Vector3(0, y, 0) };
            wave.Mice.AddRange(mice.Select(m => new MouseFigure(m.col, m.row, m.type)));
            return wave;
        }

        /// <summary>A saved match of the level, which its next start resumes.</summary>
        private static void SaveMatch(int level, params Wave[] waves)
        {
            // The cat is saved at full lives (100 of 100) with a maximum level score of 1000. Only
            // the waves passed in are stored, so a resumed level holds exactly these mice.
            var game = new Level("level" + level, level) { CatLives = 100, CurrentCatLives = 100, MaxLevelScore = 1000, Background = 1 };
            game.Waves.AddRange(waves);
            XMLHelper.Serialize(game, Helper.GetLevelXMLPath(level));
        }

        [Fact]
        public void SurvivalMatchScoresKillsRunsOffAndEndsOnTheLoseBoard()
        {
            using (var play = new Play())
            {
                // In SelectBackgroundScene, button_1 starts survival in Level01.
                play.Run("scene StartScene", "scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1");
                Assert.Equal("Level01", Application.loadedLevelName);
                Assert.True(GameManager.IsSurvival);
                // Both flags are latched with |= on every callback because floating "+" point
                // texts and running mice only exist for a while. The callback always returns
                // false, so it never cuts the fight short.
                bool points = false, running = false;
                play.Fight(shots: 40, until: () =>
                {
                    points |= Play.Find("Canvas/PointsPool").GetComponentsInChildren<Text>().Any(t => t.enabled && t.text.StartsWith("+"));
                    running |= Play.Find("DeadMouse").GetComponentsInChildren<Attacker>().Any(a => a.CurrentState == MouseState.Running);
                    return false;
                });
                Assert.True(Play.FightEnded);
                Assert.True(points && running);
                Assert.True(GameManager.Score > 0);
                Assert.Equal(0, SceneObjectsKeeper.Singleton.CatDefender.Health);
                Assert.True(Play.Find("InfoBox/ResultBoard/LoseFace").activeSelf);
                Assert.False(Play.Find("InfoBox/ResultBoard/WinFace").activeSelf);
                Assert.True(Play.Find("InfoBox/ResultBoard/ButtonRetryLose").activeSelf);
                Assert.Equal("Game over", Play.Get<Text>("InfoBox/ResultBoard/ResultText").text);
                // The best local score is read as the first entry of the int array stored in XML
                // at the local score path.
                Assert.Equal(GameManager.Score, XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath())[0]);
                Assert.Equal(GameManager.Score, PlayerPrefsManager.SurvivalBestScore);
                Assert.True(PlayerPrefsManager.KilledCount > 0);
            }
        }

        [Fact]
        public void LevelOneShowsItsComicThenTheTutorialThenAWonFightWithStars()
        {
            using (var play = new Play())
            {
                play.Run("scene StartScene");
                // Show returns lines of the form "path: text", and the check looks for one of
                // them.
                Assert.Contains("Canvas/ComicsImage/text1: The mice have raised an army.", play.Run("level 1", "show"));
                play.Run("click Canvas/SceneButton");
                Assert.Equal("Level01", Application.loadedLevelName);
                // While the comic's tutorial is open, the game is held stopped and the Defender
                // object stays inactive.
                Assert.True(GameManager.IsGameStopped);
                Assert.False(Play.Find("Defender").activeSelf);

                var titles = new List<string>();
                // The loop steps through four tutorial pages. Previous is hidden only on the first
                // page, and the info container appears from the third page on.
                for (int page = 0; page < 4; page++)
                {
                    titles.Add(Play.Get<Text>("InfoBox/Tutorial/Panel/Title").text);
                    Assert.Equal(page > 0, Play.Find("InfoBox/Tutorial/PreviousButton").activeSelf);
                    Assert.Equal(page >= 2, Play.Find("InfoBox/Tutorial/Panel/InfoContainer").activeSelf);
                    // On the third page the test steps back to "Controls" and forward again. After
                    // that, the loop's own Next click still moves on one page.
                    if (page == 2)
                    {
                        Assert.Equal("105", Play.Get<Text>("InfoBox/Tutorial/Panel/InfoContainer/InfoIcon1/Text").text);
                        play.Run("click InfoBox/Tutorial/PreviousButton");
                        Assert.Equal("Controls", Play.Get<Text>("InfoBox/Tutorial/Panel/Title").text);
                        play.Run("click InfoBox/Tutorial/NextButton");
                    }
                    play.Run("click InfoBox/Tutorial/NextButton");
                }
                Assert.Equal(new[] { "The mice are coming", "Controls", "Private", "Round shot" }, titles);
                // The Next click on the last page removes the Tutorial object entirely and lets
                // the fight run.
                Assert.Null(Play.Find("InfoBox").transform.Find("Tutorial"));
                Assert.False(GameManager.IsGameStopped);
                Assert.True(Play.Find("Defender").activeSelf);
                Assert.True(PlayerPrefsManager.WasTutorialShown(1));

                play.Fight();
                Assert.True(Play.Find("InfoBox/ResultBoard/WinFace").activeSelf);
                Assert.True(Play.Find("InfoBox/ResultBoard/ButtonNext").activeSelf);
                Assert.Equal("You won level 1", Play.Get<Text>("InfoBox/ResultBoard/Title").text);
                // The result board gets 300 frames before its stars are read, and each star is
                // then expected at full scale.
                play.Run("frames 300");
                int stars = PlayerPrefsManager.GetStarsForLevelCompletion(1);
                Assert.InRange(stars, 1, 3);
                Assert.Equal(0, SceneObjectsKeeper.Singleton.CatDefender.Health);
                var result = Play.Get<ResultBoard>("InfoBox/ResultBoard");
                Assert.Equal(stars, result.CountOfStars);
                for (int i = 0; i < 3; i++)
                {
                    // Earned stars are tinted gold (1, 0.8, 0), and the remaining ones must not
                    // be.
                    Assert.Equal(i < stars, result.Stars[i].GetComponent<Image>().color == new Color(1f, 0.8f, 0f));
                    Assert.Equal(1f, result.Stars[i].transform.localScale.x);
                }
                // Winning the level deletes its saved match file.
                Assert.False(File.Exists(Helper.GetLevelXMLPath(1)));
            }
        }

        [Fact]
        public void LeavingSavesTheMatchAndTheNextStartResumesIt()
        {
            using (var play = new Play())
            {
                // Level 4's tutorial is marked as seen, so the level does not open on it.
                PlayerPrefsManager.TutorialShown(4);
                play.Run("scene StartScene", "level 4", "frames 400");
                // A short fight of four shots, capped at 300 frames, leaves the match in progress
                // so there is something to save.
                play.Fight(shots: 4, maxFrames: 300);
                // Distinctive values are set for score, damage and grape shot count, so each one
                // can be told apart after the resume.
                GameManager.Score = 123;
                Defender cat = SceneObjectsKeeper.Singleton.CatDefender;
                cat.ReceiveDamage(40);
                float health = cat.Health;
                cat.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity = 5;
                // Running mice are left out of the snapshot. After the resume it is compared with
                // all mice, so running mice are expected not to come back.
                var before = Mice.Where(a => a.CurrentState != MouseState.Running)
                    .Select(a => (a.ParentWave.WaveID, a.PositionInRow, a.WaveRowIndex, a.Health)).OrderBy(m => m).ToList();
                var waves = SceneObjectsKeeper.Singleton.Waves.Select(w => (w.WaveID, w.transform.position.y)).OrderBy(w => w).ToList();

                // Escape from a level goes to LevelMenuScene and writes the level's match file.
                play.Run("key Escape");
                Assert.Equal("LevelMenuScene", Application.loadedLevelName);
                Assert.True(File.Exists(Helper.GetLevelXMLPath(4)));

                play.Run("level 4");
                cat = SceneObjectsKeeper.Singleton.CatDefender;
                Assert.Equal(123, GameManager.Score);
                Assert.Equal(health, cat.Health);
                Assert.Equal(5, cat.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity);
                Assert.Equal(before, Mice.Select(a => (a.ParentWave.WaveID, a.PositionInRow, a.WaveRowIndex, a.Health)).OrderBy(m => m).ToList());
                Assert.Equal(waves, SceneObjectsKeeper.Singleton.Waves.Select(w => (w.WaveID, w.transform.position.y)).OrderBy(w => w).ToList());

                // Finishing the resumed match removes its save.
                play.Fight();
                Assert.False(File.Exists(Helper.GetLevelXMLPath(4)));

                // Survival uses its own save path. Escape returns to SelectBackgroundScene, and
                // button_1 then resumes the waves at the same heights.
                play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "frames 300");
                waves = SceneObjectsKeeper.Singleton.Waves.Select(w => (w.WaveID, w.transform.position.y)).OrderBy(w => w).ToList();
                play.Run("key Escape");
                Assert.Equal("SelectBackgroundScene", Application.loadedLevelName);
                Assert.True(File.Exists(Helper.GetSurvivalXMLPath()));
                play.Run("click Canvas/ButtonContainer/button_1");
                Assert.Equal(waves, SceneObjectsKeeper.Singleton.Waves.Select(w => (w.WaveID, w.transform.position.y)).OrderBy(w => w).ToList());
            }
        }

        [Fact]
        public void AmmoIsChosenOnlyWhenItCanFireAndFallsBackToRoundShot()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.TutorialShown(3);
                PlayerPrefsManager.ShellQuantity = 3;
                // ChainShot cannot be chosen here, so RoundShot stays selected.
                play.Run("scene StartScene", "level 3", "click InfoBox/AmmoBox/ButtonChainShot");
                Assert.Equal(CannonShot.RoundShot, GameManager.SelectedShot);
                play.Run("click InfoBox/AmmoBox/ButtonGrapeShot");
                Assert.Equal(CannonShot.GrapeShot, GameManager.SelectedShot);
                // The selected ammo button is tinted (1, 0.58, 0.58), and the others stay white.
                Assert.Equal(new Color(1f, 0.58f, 0.58f), Play.Get<Image>("InfoBox/AmmoBox/ButtonGrapeShot").color);
                Assert.Equal(Color.white, Play.Get<Image>("InfoBox/AmmoBox/ButtonRoundShot").color);

                // Three taps 20 frames apart use up the grape shot. Its count and label drop to 0,
                // the selection falls back to RoundShot and the tint is cleared. The weapon stays
                // unlocked.
                play.Run("tap 9 3", "frames 20", "tap 9 3", "frames 20", "tap 9 3");
                Assert.Equal(0, Play.Get<CannonAmmoScript>("InfoBox/AmmoBox/ButtonGrapeShot").Quantity);
                Assert.Equal("0", Play.Get<Text>("InfoBox/AmmoBox/ButtonGrapeShot/Quantity").text);
                Assert.Equal(CannonShot.RoundShot, GameManager.SelectedShot);
                Assert.Equal(Color.white, Play.Get<Image>("InfoBox/AmmoBox/ButtonGrapeShot").color);
                Assert.True(PlayerPrefsManager.IsWeaponUnlocked(CannonShot.GrapeShot));

                // After 260 more frames one grape shot has come back.
                play.Run("frames 260");
                Assert.Equal(1, Play.Get<CannonAmmoScript>("InfoBox/AmmoBox/ButtonGrapeShot").Quantity);

                // The shell button's count comes from the ShellQuantity pref (3). Firing one shell
                // writes 2 back to the pref.
                Assert.Equal(3, Play.Get<CannonAmmoScript>("InfoBox/AmmoBox/ButtonShell").Quantity);
                play.Run("click InfoBox/AmmoBox/ButtonShell", "frames 30", "tap 9 3");
                Assert.Equal(2, PlayerPrefsManager.ShellQuantity);
            }
        }

        [Fact]
        public void AchievementsAreStoredReportedAndPoppedUpOneAtATime()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.TutorialShown(4);
                play.Run("scene StartScene");
                // Signing in before the level starts means fulfilled achievements are also
                // reported through Social, which the later log check relies on.
                GameCenter.Instance.SignIn();
                play.Run("level 4");
                RectTransform board = Play.Find("AchievementMask/AchievementBoard").GetComponent<RectTransform>();
                Assert.False(Play.Find("AchievementMask").activeSelf);
                // The fight runs only until KillPrivate is fulfilled, so the board can be checked
                // while its popup is showing.
                play.Fight(until: () => PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.KillPrivate));
                Assert.True(Play.Find("AchievementMask").activeSelf && board.gameObject.activeSelf);
                Assert.Equal("13", Play.Get<Image>("AchievementMask/AchievementBoard/Image").sprite.name);
                play.Run("frames 40");
                // After 40 frames the board has slid to within 0 to 4 units of x = 0.
                Assert.InRange(board.anchoredPosition.x, 0f, 4f);

                // Finishing the level queues LevelFinished behind the current popup. Its icon
                // shows, and 180 frames later a different icon has replaced it, so popups come one
                // at a time.
                play.Fight();
                Assert.Contains("Social: reported achievement KillPrivate at 100%", play.Log);
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.LevelFinished));
                Assert.Equal("02", Play.Get<Image>("AchievementMask/AchievementBoard/Image").sprite.name);
                play.Run("frames 180");
                Assert.NotEqual("02", Play.Get<Image>("AchievementMask/AchievementBoard/Image").sprite.name);
            }
        }

        [Fact]
        public void OpenScenesStartSurvivalThereAndLockedOnesShowTheNotice()
        {
            using (var play = new Play())
            {
                Assert.Contains("Canvas/ButtonContainer/button_2/ButtonTitle: Kitchen", play.Run("scene SelectBackgroundScene", "show"));
                // A locked background's button is greyed to (160, 160, 160). Clicking it stays in
                // the scene and shows LockedBorder.
                Assert.Equal(new Color32(160, 160, 160, 255), (Color32)Play.Get<Image>("Canvas/ButtonContainer/button_2").color);
                play.Run("click Canvas/ButtonContainer/button_2");
                Assert.Equal("SelectBackgroundScene", Application.loadedLevelName);
                Assert.True(Play.Find("Canvas/LockedBorder").activeSelf);

                // Once Kitchen is unlocked, the same button starts survival in Level01 on that
                // scene. Survival sets LevelNumber to -1.
                PlayerPrefsManager.SetFightScene(FightSceneEnum.Kitchen);
                play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_2");
                Assert.Equal("Level01", Application.loadedLevelName);
                Assert.Equal((int)FightSceneEnum.Kitchen, GameManager.FightScene);
                Assert.True(GameManager.IsSurvival);
                Assert.Equal(-1, GameManager.LevelNumber);
                // The floating points text spawned in this scene is black.
                Assert.Equal(Color.black, Play.Get<Text>("Canvas/PointsPool/Points(Clone)").color);
            }
        }

        [Fact]
        public void ComicsShowTheirTextsAndLeadToTheLevelOrAfterTheLastToTheStart()
        {
            using (var play = new Play())
            {
                // Levels 16, 31 and 46 open on a comic, each checked through one of its texts.
                // Level 31 also uses the comics_3 sprite.
                Assert.Contains("Canvas/ComicsImage/text3: The cat drags the cannon after them.", play.Run("level 16", "show"));
                Assert.Contains("Canvas/ComicsImage/text4: One more battle.", play.Run("level 31", "show"));
                Assert.Equal("comics_3", Play.Get<Image>("Canvas/ComicsImage").sprite.name);
                play.Run("click Canvas/SceneButton");
                Assert.Equal("Level01", Application.loadedLevelName);
                // Level 2 has no comic and goes straight to Level01.
                play.Run("level 2");
                Assert.Equal("Level01", Application.loadedLevelName);
                Assert.Contains("Canvas/ComicsImage/text3: Victory!", play.Run("level 46", "show"));
                // After the last comic, at level 46, the scene button leads back to StartScene
                // instead of a level.
                play.Run("click Canvas/SceneButton");
                Assert.Equal("StartScene", Application.loadedLevelName);
            }
        }

        [Fact]
        public void TheFightIsRecordedAndTheReplayBoardShownAtTheEnd()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.TutorialShown(2);
                play.Run("scene StartScene", "level 2");
                Assert.True(Everyplay.IsRecording());
                // With zero shots the cat loses. Recording stops at the end and the replay board
                // appears, and a retry starts recording again.
                play.Fight(shots: 0);
                Assert.Equal("Game over", Play.Get<Text>("InfoBox/ResultBoard/ResultText").text);
                Assert.False(Everyplay.IsRecording());
                Assert.True(Play.Find("InfoBox/ReplayBoard").activeSelf);
                play.Run("click InfoBox/ResultBoard/ButtonRetryLose");
                Assert.True(Everyplay.IsRecording());
                play.Run("key Escape");
            }
            using (var play = new Play())
            {
                // With RecordGame off, a new survival match does not record.
                PlayerPrefsManager.RecordGame = false;
                play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1");
                Assert.False(Everyplay.IsRecording());
            }
        }

        [Fact]
        public void ScoreModifierAppliesToOneKillWithAMinimumAndStarsFollowTheBands()
        {
            using (var play = new Play())
            {
                // Beforehand, the test taps and waits 100 frames in a survival match. The values
                // below then follow from UpdateScore calls with these modifiers.
                play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "tap 1 3", "frames 100");
                // Before the cat is hit, a kill worth 100 scores 85. After 30 damage (health 70)
                // the same kill scores 65.
                Assert.Equal(85, GameManager.UpdateScore(100));
                Defender cat = SceneObjectsKeeper.Singleton.CatDefender;
                Play.Get<MouseShotPool>("MouseProjectiles").Fire(cat.transform.position + new Vector3(0, 1.5f, 0), 30);
                play.Run("frames 10");
                Assert.Equal(70, cat.Health);
                Assert.Equal(65, GameManager.UpdateScore(100));
                // The two added modifiers raise only the next kill (95), and the one after it is
                // back to 100. A kill worth 2 still scores the minimum of 5.
                GameManager.AddScoreModifier(ScoreModifierEnum.MissedShot);
                GameManager.AddScoreModifier(ScoreModifierEnum.MultiKill);
                Assert.Equal(95, GameManager.UpdateScore(100));
                Assert.Equal(100, GameManager.UpdateScore(100));
                Assert.Equal(5, GameManager.UpdateScore(2));
                // The score text is the sum of the five results: 85 + 65 + 95 + 100 + 5 = 350.
                Assert.Equal("350", Play.Get<Text>("InfoBox/Score").text);

                // With a maximum of 1000, the star bands start at 1700 for three stars and 1300
                // for two. Anything below 1300 gives one.
                GameManager.InitMaxLevelScore(1000);
                Assert.Equal(3, GameManager.StarsReceived(1700));
                Assert.Equal(2, GameManager.StarsReceived(1699));
                Assert.Equal(2, GameManager.StarsReceived(1300));
                Assert.Equal(1, GameManager.StarsReceived(1299));
            }
        }

        [Theory]
        [InlineData(CannonShot.RoundShot, "1.4")]
        [InlineData(CannonShot.GrapeShot, "1.4 2.4 1.3 2.3")]
        [InlineData(CannonShot.ChainShot, "1.4 1.3")]
        [InlineData(CannonShot.ShrapnelShell, "1.4 2.3 2.4 2.5")]
        [InlineData(CannonShot.Shell, "1.4 2.4 1.3 2.3 1.5 2.5")]
        public void AShotDamagesItsTargetAndSplashesByItsBonus(CannonShot kind, string hit)
        {
            using (var play = new Play())
            {
                // The grid has six privates, in columns 3 to 5 of rows 1 and 2, each at health
                // 105. The target is at row 1, column 4.
                var grid = new[] { 3, 4, 5 }.SelectMany(col => new[] { (col, 1, MouseType.Private), (col, 2, MouseType.Private) }).ToArray();
                SaveMatch(4, MakeWave(1, 20, grid));
                play.Run("level 4");
                // The game is stopped before the projectile is placed just left of the target. The
                // hit is still expected within one frame.
                GameManager.IsGameStopped = true;
                Attacker target = Mice.Single(a => a.WaveRowIndex == 1 && a.PositionInRow == 4);
                var stats = Assets.Scripts.StatsSettings.StatsContainer.CannonShots[kind];
                var shot = (CannonProjectile)Object.Instantiate(SceneObjectsKeeper.Singleton.CatDefender.ShotPrefab);
                shot.Fire(target.transform.position - new Vector3(0.1f, 0, 0), 40, stats.Damage, stats.SecondaryDamage, stats.Bonus);
                play.Run("frames 1");
                Assert.Equal(105 - stats.Damage, target.Health);
                var damaged = Mice.Where(a => a.Health < 105).Select(a => a.WaveRowIndex + "." + a.PositionInRow);
                // Each case lists the damaged mice as "row.column" and compares them in sorted
                // order, so the order of the hit string does not matter.
                Assert.Equal(hit.Split(' ').OrderBy(h => h), damaged.OrderBy(h => h));
                // Every damaged mouse other than the target loses exactly the secondary damage,
                // and the projectile is deactivated after the hit.
                Assert.True(Mice.Where(a => a != target && a.Health < 105).All(a => a.Health == 105 - stats.SecondaryDamage));
                Assert.False(shot.gameObject.activeSelf);
            }
        }

        [Fact]
        public void WaveBonusIsAppliedOnceAndTheFrontWaveFiresWhileTheOthersAdvance()
        {
            using (var play = new Play())
            {
                // The front wave starts at y 22.4 with two sergeants and a private, and the back
                // wave starts at 30.
                SaveMatch(4, MakeWave(1, 22.4f, (4, 1, MouseType.Sergeant), (5, 1, MouseType.Sergeant), (6, 1, MouseType.Private)),
                    MakeWave(2, 30f, (5, 1, MouseType.Private)));
                play.Run("level 4");
                WaveGroupManager front = SceneObjectsKeeper.Singleton.Waves.Single(w => w.WaveID == 1);
                WaveGroupManager back = SceneObjectsKeeper.Singleton.Waves.Single(w => w.WaveID == 2);
                Attacker private6 = front.GetWaveAttackers.Single(a => a.PositionInRow == 6);
                // The private already has 168 health (105 × 1.6) after loading. Calling InitBonus
                // again leaves it at 168, so the bonus is not stacked.
                Assert.Equal(105 * 1.6f, private6.Health, 3);
                front.InitBonus();
                Assert.Equal(105 * 1.6f, private6.Health, 3);

                // After 15 frames the front wave is shooting and the back wave is idling. Over the
                // next 20 frames the front wave holds its height while the back wave moves down.
                play.Run("frames 15");
                Assert.Equal(MouseState.Shooting, front.GroupState);
                Assert.Equal(MouseState.Idling, back.GroupState);
                float frontY = front.transform.position.y, backY = back.transform.position.y;
                play.Run("frames 20");
                Assert.Equal(frontY, front.transform.position.y);
                Assert.True(back.transform.position.y < backY);
                // 250 frames later the cat has been hurt or mouse shots are in flight, and the
                // front wave is walking again below its earlier height.
                play.Run("frames 250");
                Assert.True(SceneObjectsKeeper.Singleton.CatDefender.Health < 100 || Play.Find("MouseProjectiles").GetComponentsInChildren<MouseShot>().Length > 0);
                Assert.True(front.GetWaveAttackers.All(a => a.CurrentState == MouseState.Walking));
                Assert.True(front.transform.position.y < frontY);
            }
        }

        [Fact]
        public void LevelWavesAboveFiftyFiveWaitAndSurvivalRowsGrowWithTheMouseCount()
        {
            using (var play = new Play())
            {
                PlayerPrefsManager.TutorialShown(20);
                play.Run("level 20");
                // Level 20 opens with waves at heights 34, 43 and 52, while the level wave count
                // reads 2. Once it drops below 2, a wave with ID 4 is expected above 32.
                Assert.Equal(new[] { 34f, 43f, 52f }, SceneObjectsKeeper.Singleton.Waves.Select(w => w.transform.position.y).OrderBy(y => y));
                Assert.Equal(2, Waves.GetLevelWavesCount);
                play.Fight(until: () => Waves.GetLevelWavesCount < 2);
                Assert.Contains(SceneObjectsKeeper.Singleton.Waves, w => w.WaveID == 4 && w.transform.position.y > 32f);

                play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1", "frames 1");
                // A fresh survival match starts with two rows of at most two privates each.
                var rows = Mice.GroupBy(a => a.WaveRowIndex).ToList();
                Assert.Equal(2, rows.Count);
                Assert.True(rows.All(r => r.Count() <= 2) && Mice.All(a => a.GetMouseType == MouseType.Private));

                // With Sergeant unlocked and 60 mice to generate, the new waves include sergeants,
                // no type above Sergeant, and at most three mice per row.
                PlayerPrefsManager.UnlockMouse(MouseType.Sergeant);
                Waves.GenerateMouseCount = 60;
                play.Run("frames 1");
                Waves.CreateWavesByCount(6);
                var newMice = SceneObjectsKeeper.Singleton.Waves.Where(w => w.WaveID > 1).SelectMany(w => w.GetWaveAttackers).ToList();
                Assert.Contains(newMice, a => a.GetMouseType == MouseType.Sergeant);
                Assert.True(newMice.All(a => a.GetMouseType <= MouseType.Sergeant));
                Assert.True(newMice.GroupBy(a => (a.ParentWave, a.WaveRowIndex)).All(r => r.Count() <= 3));

                // With two more types unlocked and 250 mice, types above Sergeant appear, and six
                // waves exist.
                PlayerPrefsManager.UnlockMouse(MouseType.Officer);
                PlayerPrefsManager.UnlockMouse(MouseType.Drummer);
                Waves.GenerateMouseCount = 250;
                Waves.CurrentWave = 0;
                Waves.CreateWavesByCount(3);
                Assert.Contains(Mice, a => a.GetMouseType > MouseType.Sergeant);
                Assert.Equal(6, SceneObjectsKeeper.Singleton.Waves.Count);
                // All six waves are deactivated, then three are created twice more. The Attackers
                // container still has six children, so inactive waves are reused instead of new
                // objects being added.
                SceneObjectsKeeper.Singleton.Waves.ToList().ForEach(w => w.gameObject.SetActive(false));
                for (int i = 0; i < 2; i++)
                {
                    Waves.CurrentWave = 0;
                    Waves.CreateWavesByCount(3);
                }
                Assert.Equal(6, Play.Find("AttackersContainer/Attackers").transform.childCount);
            }
        }

        [Fact]
        public void AchievementTiersAndProgressReports()
        {
            using (var play = new Play())
            {
                GameCenter.Instance.SignIn();
                AchievementsRules rules = AchievementsRules.Instance;
                for (int i = 1; i <= 250; i++)
                {
                    // Each kill counts toward the kill tiers. KillEnemies_100 is fulfilled from
                    // the 100th kill on, while KillEnemies_500 stays open after 250.
                    rules.KilledEnemy(MouseType.Officer);
                    Assert.Equal(i >= 100, PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.KillEnemies_100));
                }
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.KillOfficer));
                Assert.False(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.KillPrivate));
                Assert.False(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.KillEnemies_500));
                rules.ShellFired(CannonShot.ChainShot);
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.ChainShot));
                // An empty Run happens before EndOfGame. The next empty Run's output must hold the
                // 50% report, which is 250 of 500 kills.
                play.Run();
                rules.EndOfGame();
                Assert.Contains("Social: reported achievement KillEnemies_500 at 50%", play.Run());
                Assert.Equal(250, PlayerPrefsManager.KilledCount);

                // A survival finish (LevelNumber -1) does not count toward LevelFinished.
                GameManager.LevelNumber = -1;
                rules.LevelFinished(2);
                Assert.False(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.LevelFinished));
                // Levels 1 to 45 are finished with three stars, except the last with two.
                // AllLevelFinished is fulfilled only at level 45, and so is TwoStars.
                // AllThreeStars needs level 45 to be finished again with three stars.
                for (int level = 1; level <= 45; level++)
                {
                    GameManager.LevelNumber = level;
                    rules.LevelFinished(level == 45 ? 2 : 3);
                    Assert.Equal(level == 45, PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.AllLevelFinished));
                }
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.TwoStars));
                Assert.False(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.AllThreeStars));
                rules.LevelFinished(3);
                Assert.True(PlayerPrefsManager.IsAchievementFullFilled(AchievementsEnum.AllThreeStars));
            }
        }
    }
}
