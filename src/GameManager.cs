/*
 * Runs one match as a scene singleton. Start loads either the saved game or the authored level
 * file. Each frame, Update ends the match when the cat's health is gone or when a level runs out
 * of waves, and it drives the result board, the health-to-score countdown and the sliding
 * achievement board. Score, the stop flag, the mode and the selected shot are public statics.
 * UpdateScore and AddScoreModifier share a bonus fraction guarded by a lock, and the next scored
 * amount uses it up. Pressing Escape or quitting saves an unfinished match to XML, or deletes the
 * save once the match has ended.
 */
using Assets.Scripts;
using Assets.Scripts.Achievements;
using Assets.Scripts.Store;
using Assets.Scripts.XMLEntities;
using StatsSettings = Assets.Scripts.StatsSettings;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake. A later GameManager destroys its own game object.
    /// </summary>
    public static GameManager Instance = null;
    public static int Score = 0;
    /// <summary>
    /// True once the match has ended or while a tutorial is waiting. SaveGame writes nothing while
    /// it is set, and RemoveSavedGameFile deletes only while it is set.
    /// </summary>
    public static bool IsGameStopped = false;
    public static int FightScene = (int)FightSceneEnum.Kitchen;
    public static int LevelNumber = -1;
    public static int NumberOfLevels = 46;
    public static bool IsSurvival = true;
    public static CannonShot SelectedShot = CannonShot.RoundShot;
    public static bool HelpFromStartScene = false;
    public MenuManager Menu;
    public static bool IsMultiKill = false;
    public static bool WindowsPhoneVideoReady = false;
    public static WASVideoAdsEnum WindowsPhoneVideoAdState = WASVideoAdsEnum.None;
    private EveryplayRecording _everyplayRecording;
    private ResultBoard _resultBoard;
    private GameObject _achievementBoard;
    private GameObject _achievementMask;
    private CanvasGroup _achievementCanvasGroup;
    private Sprite[] achievementIcons;
    private float waitingStart;
    private bool _levelEndAnimation;
    private float _restScoreInAnimation;
    private float _heathToScoreUnit;
    /// <summary>
    /// Holds achievements reported while the board is on screen. Update shows the next one after
    /// the current board has slid out.
    /// </summary>
    private Queue<AchievementsEnum> _waitingAchievements = new Queue<AchievementsEnum>();
    /// <summary>
    /// Update multiplies this value's integer form into the slide step, so the direction of
    /// movement depends on the enum's numbers.
    /// </summary>
    private SlideAnimationEnum slideState = SlideAnimationEnum.SlideIn;
    private WaveController _waveController;
    private GameObject _attackersPool;
    private bool _ended;
    /// <summary>
    /// StarsReceived treats the top score as _maxLevelScore plus _maxLevelScore times this ratio.
    /// Each remaining health point is worth a hundredth of _maxLevelScore times this ratio.
    /// </summary>
    private static float _lifeRatio = 1f;
    /// <summary>
    /// A bonus fraction that AddScoreModifier adds to. The next UpdateScore call uses it and then
    /// resets it to 0.
    /// </summary>
    private static float _scoreModifierValue = 0f;
    private static object _lock = new object();
    private static int _maxLevelScore;


    /// <summary>
    /// Finds the object named WaveController once and caches its component for later calls.
    /// </summary>
    private WaveController GetWaveController
    {
        get
        {
            if (_waveController == null)
            {
                _waveController = GameObject.Find("WaveController").GetComponent<WaveController>();
            }
            return _waveController;
        }
    }

    public GameObject AttackersPool
    {
        get
        {
            if (_attackersPool == null)
            {
                _attackersPool = GameObject.Find("AttackersContainer/AttackerPool");
            }
            return _attackersPool;
        }
    }

    /// <summary>
    /// Only level mode starts the health-to-score countdown that Update plays out; in survival the
    /// call has no effect.
    /// </summary>
    public void ShowEndAnimation()
    {
        if (!IsSurvival)
        {
            _levelEndAnimation = true;
        }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Score = 0;
            // Only the first instance loads the icons that ShowAchievementBoard indexes by
            // achievement.
            achievementIcons = Resources.LoadAll<Sprite>("Images/Menu/Achievements/icons");
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
        // These lookups use fixed names and paths. A missing object makes the chained transform or
        // GetComponent call throw.
        _resultBoard = GameObject.Find("InfoBox").transform.Find("ResultBoard").GetComponent<ResultBoard>();
        _achievementMask = GameObject.Find("AchievementMask");
        _achievementBoard = _achievementMask.transform.Find("AchievementBoard").gameObject;
        _achievementCanvasGroup = _achievementBoard.GetComponent<CanvasGroup>();
        // The static survives scene loads, so every new match starts again with RoundShot
        // selected.
        SelectedShot = CannonShot.RoundShot;
        _attackersPool = GameObject.Find("AttackersContainer/AttackerPool");
        _everyplayRecording = GameObject.Find("EveryplayRecording").GetComponent<EveryplayRecording>();
    }

    private void Start()
    {
        // The mask starts hidden, so the board appears only through ShowAchievementBoard.
        _achievementMask.SetActive(false);
        LoadGame();
    }

    private void Update()
    {
        Defender catDefender = SceneObjectsKeeper.Singleton.CatDefender;
        if (!_ended)
        {
            // Health is checked before the wave count, so losing while the last wave is still on
            // screen counts as a defeat.
            if (catDefender.Health <= 0)
            {
                _ended = true;
                IsGameStopped = true;
                _resultBoard.ShowBoards(false);
                _everyplayRecording.ShowBoard();
                if (!IsSurvival)
                {
                    AchievementsRules.Instance.LevelGameOver();
                }
            }
            else if (SceneObjectsKeeper.Singleton.Waves.Count == 0)
            {
                if (IsSurvival)
                {
                    // Survival never ends because of waves: when none remain, two more are
                    // created.
                    GetWaveController.CreateWavesByCount(2);
                }
                else
                {
                    // A level brings in its waves one at a time. The return skips the rest of this
                    // frame, including the Escape check.
                    if (GetWaveController.GetLevelWavesCount > 0)
                    {
                        GetWaveController.InitializeNextLevelWave();
                        return;
                    }
                    else
                    {
                        _ended = true;
                        IsGameStopped = true;
                        // For example, a _maxLevelScore of 1000 with _lifeRatio 1 gives 10 points
                        // per health point, so 40 health left adds 400 to resultScore.
                        _heathToScoreUnit = (_maxLevelScore * _lifeRatio) / 100.0f;
                        // The countdown below runs only when ShowBoards returns false.
                        _levelEndAnimation = !_resultBoard.ShowBoards(true);
                        int resultScore = Score + (int)(_heathToScoreUnit * catDefender.Health);
                        // Stars are judged on the projected total, including the health bonus,
                        // before the countdown moves that health into Score.
                        int stars = StarsReceived(resultScore);
                        _resultBoard.CountOfStars = stars;
                        AchievementsRules.Instance.LevelFinished(stars);
                        PlayerPrefsManager.LevelCompleted(LevelNumber, stars);
                    }
                }
            }
            // Runs in the frame the match ends, for a win or a loss. IsGameStopped was just set,
            // so RemoveSavedGameFile deletes the save.
            if (_ended)
            {
                AchievementsRules.Instance.EndOfGame();
                HideAllShots();
                RemoveSavedGameFile();
                PlayerPrefsManager.ShellQuantity = catDefender.CurrentAmmo[(int)CannonShot.Shell].Quantity;
                PlayerPrefsManager.Save();
            }
        }
        // Each frame drains 2 health and adds its worth to Score, carrying the fraction forward.
        // With 10.25 per point, the first frame adds 20 and keeps 0.5, and the next adds 21. The
        // stars appear once health reaches 0.
        if (_ended && _levelEndAnimation)
        {
            if (catDefender.Health > 0)
            {
                int healthToScore = 2;
                catDefender.ReceiveDamage(healthToScore);
                float res = _heathToScoreUnit * healthToScore + _restScoreInAnimation;
                _restScoreInAnimation = res - (int)res;
                Score = Score + (int)res;
                catDefender.UpdateScore();
            }
            else
            {
                _levelEndAnimation = false;
                _resultBoard.ShowStars();
            }            
        }
        if (_achievementBoard && _achievementBoard.activeSelf)
        {
            if (slideState == SlideAnimationEnum.Wait)
            {
                // The board holds still for 2 seconds after it has fully slid in.
                if (Time.time - waitingStart >= 2f)
                {
                    slideState = SlideAnimationEnum.SlideOut;
                }
            }
            else
            {
                RectTransform rectTransform = _achievementBoard.GetComponent<RectTransform>();
                // The step is 200 units per second times the slide state's integer value.
                float calcPosition = (int)slideState * Time.deltaTime * 200;
                rectTransform.anchoredPosition = new Vector3(calcPosition + rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y, 1f);
                // An x of 0 means the board is fully in; ShowAchievementBoard starts it at -147.
                if (slideState == SlideAnimationEnum.SlideIn && rectTransform.anchoredPosition.x >= 0f)
                {
                    slideState = SlideAnimationEnum.Wait;
                    waitingStart = Time.time;
                }
                // Reaching -147 means the board has slid out. The next queued achievement, if any,
                // starts straight away.
                if (rectTransform.anchoredPosition.x <= -147f)
                {
                    _achievementBoard.SetActive(false);
                    _achievementMask.SetActive(false);
                    if (_waitingAchievements.Count > 0)
                    {
                        AchievementsEnum achievement = _waitingAchievements.Dequeue();
                        ShowAchievementBoard(achievement);
                    }
                }
            }        
        }
        // The shell count is stored before leaving, then the match is saved or its save is
        // deleted, and the menu matching the mode is loaded.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayerPrefsManager.ShellQuantity = catDefender.CurrentAmmo[(int)CannonShot.Shell].Quantity;
            UserIsLeavingGame();
            if (!IsSurvival)
            {
                Menu.LoadScene("LevelMenuScene");
            }
            else
            {
                Menu.LoadScene("SelectBackgroundScene");
            }
        }
    }

    void OnApplicationQuit()
    {
        UserQuitApp();
    }

    public void ShowAchievementBoard(AchievementsEnum achievement)
    {
        // Only the scene named Level01 shows achievements. In any other scene the achievement is
        // dropped, not queued.
        if (Application.loadedLevelName == "Level01")
        {
            if (_achievementBoard.activeSelf)
            {
                _waitingAchievements.Enqueue(achievement);
            }
            else
            {
                if (_achievementBoard && _achievementCanvasGroup)
                {
                    slideState = SlideAnimationEnum.SlideIn;
                    RectTransform rectTransform = _achievementBoard.GetComponent<RectTransform>();
                    rectTransform.anchoredPosition = new Vector3(-147f, rectTransform.anchoredPosition.y, 1f);
                    // The icon array is indexed by the enum's integer value, so it must line up
                    // with AchievementsEnum.
                    GameObjectHelper.SetObjectChildImage(_achievementBoard, achievementIcons[(int)achievement], "Image");
                    _achievementBoard.SetActive(true);
                    _achievementMask.SetActive(true);
                }
            }
            
        }
    }

    /// <summary>
    /// Adds score plus the pending bonus and returns the amount added, never less than 5. For
    /// example, a pending 0.5 with a score of 10 adds 15, and a score of 2 with no bonus still adds
    /// 5.
    /// </summary>
    public static int UpdateScore(int score)
    {
        int modifierBonus = 0;
        lock (_lock)
        {
            // The bonus is read and cleared under the lock, so one pending bonus is applied to
            // only one score.
            modifierBonus = (int)(_scoreModifierValue * score);
            _scoreModifierValue = 0;
        }
        int finalScore = score + modifierBonus;
        // The floor also covers zero or negative inputs.
        if (finalScore < 5)
        {
            finalScore = 5;
        }
        Score = Score + finalScore;
        SceneObjectsKeeper.Singleton.CatDefender.UpdateScore();
        return finalScore;
    }

    public static void InitMaxLevelScore(int maxScore)
    {
        _maxLevelScore = maxScore;
    }

    /// <summary>
    /// For example, a _maxLevelScore of 1000 with _lifeRatio 1 gives a top score of 2000. A score
    /// of 1700 or more earns 3 stars, 1300 to 1699 earns 2, and anything lower earns 1; the result
    /// is never 0.
    /// </summary>
    public static int StarsReceived(int resultScore)
    {
        int maxScore = (int)(_maxLevelScore + _maxLevelScore * _lifeRatio);
        if (resultScore >= maxScore * 0.85f)
        {
            return 3;
        }
        if (resultScore >= maxScore * 0.65f)
        {
            return 2;
        }
        else
        {
            return 1;
        }
    }

    public static void AddScoreModifier(ScoreModifierEnum modifier)
    {
        lock(_lock)
        {
            // Modifiers add up until the next UpdateScore consumes them.
            _scoreModifierValue = _scoreModifierValue + StatsSettings.StatsContainer.ScoreModifier[modifier];
        }
    }

    /// <summary>
    /// Saves the live match as a Level and serializes it to fileName, doing nothing once the game
    /// is stopped. Any exception is swallowed, so a failed save goes unreported.
    /// </summary>
    private void SaveGame(string fileName)
    {
        try
        {
            if (!IsGameStopped)
            {
                Defender catDefender = SceneObjectsKeeper.Singleton.CatDefender;
                Level currentGame = new Level();
                if (IsSurvival)
                {
                    currentGame.Name = "survival";
                    // Survival is saved under the fixed ID 1000; a level uses its own number.
                    currentGame.ID = 1000;
                }
                else
                {
                    currentGame.Name = "level" + LevelNumber;
                    currentGame.ID = LevelNumber;
                }
                currentGame.MaxLevelScore = _maxLevelScore;
                currentGame.CurrentScore = Score;
                currentGame.CatLives = catDefender.MaxCatHealth;
                currentGame.CurrentCatLives = catDefender.Health;
                currentGame.SurvivalMouseCount = GetWaveController.GenerateMouseCount;
                currentGame.ChainShot = catDefender.CurrentAmmo[(int)CannonShot.ChainShot].Quantity;
                currentGame.GrapeShot = catDefender.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity;
                currentGame.ShrapnelShell = catDefender.CurrentAmmo[(int)CannonShot.ShrapnelShell].Quantity;
                // Shell counts live in PlayerPrefsManager.ShellQuantity, so the save stores 0 for
                // them.
                currentGame.Shell = 0;
                currentGame.ChainShotPick = catDefender.CurrentAmmo[(int)CannonShot.ChainShot].Progress;
                currentGame.ShrapnelShellPick = catDefender.CurrentAmmo[(int)CannonShot.ShrapnelShell].Progress;
                currentGame.GrapeShotPick = catDefender.CurrentAmmo[(int)CannonShot.GrapeShot].Progress;
                currentGame.ShellPick = 0;
                // Falls back to RoundShot when CanIShot is false for the selected shot.
                if (catDefender.CurrentAmmo[(int)SelectedShot].CanIShot)
                {
                    currentGame.SelectedWeapon = (int)SelectedShot;
                }
                else
                {
                    currentGame.SelectedWeapon = (int)CannonShot.RoundShot;
                }
                currentGame.CurrentCatPosition = catDefender.transform.position;
                currentGame.Informations = new List<InformationItem>();
                currentGame.Background = FightScene;
                currentGame.Waves = new List<Wave>();
                GameObject container = GameObject.Find("AttackersContainer/Attackers");
                WaveGroupManager[] waves = container.transform.GetComponentsInChildren<WaveGroupManager>();
                for (int i = 0; i < SceneObjectsKeeper.Singleton.Waves.Count; i++)
                {
                    WaveGroupManager waveManager = SceneObjectsKeeper.Singleton.Waves[i];
                    Wave wave = new Wave(waveManager.WaveID);
                    wave.CurrentPosition = waveManager.transform.position;
                    wave.HasBonus = waveManager.HasBonus;
                    List<Attacker> waveAttackers = waveManager.GetWaveAttackers;
                    for (int j = 0; j < waveAttackers.Count; j++)
                    {
                        Attacker attacker = waveAttackers[j];
                        // Mice in the Running state are left out of the save.
                        if (attacker.CurrentState != MouseState.Running)
                        {
                            wave.Mice.Add(new MouseFigure(attacker.PositionInRow, attacker.WaveRowIndex, attacker.GetMouseType, attacker.Health));
                        }
                    }
                    currentGame.Waves.Add(wave);
                }
                // In level mode, GetLevelWaves is added after the on-screen waves.
                if (!IsSurvival && GetWaveController.GetLevelWaves != null)
                {
                    currentGame.Waves.AddRange(GetWaveController.GetLevelWaves);
                }
                XMLHelper.Serialize(currentGame, fileName);
            }
        }
        catch (System.Exception)
        {
        }      
    }

    /// <summary>
    /// Starts the match from the saved file of this level or of survival when there is one, else
    /// from the level's own file; survival with no save starts empty. A level whose tutorial was
    /// not shown yet stays stopped, with the cat hidden, until the tutorial's last page; otherwise
    /// the tutorial board is removed.
    /// </summary>
    private void LoadGame()
    {
        string fileName = IsSurvival ? (Helper.GetSurvivalXMLPath()) : (Helper.GetLevelXMLPath(LevelNumber));
        // A missing save file gives null, and in level mode the code then falls back to the
        // authored level.
        Level level = System.IO.File.Exists(fileName) ? XMLHelper.DeserializeObject<Level>(fileName) : null;
        if (level == null && !IsSurvival)
        {
            level = XMLHelper.DeserializeFromResources<Level>("Levels/level" + LevelNumber);
        }
        IsGameStopped = false;
        Transform tutorial = GameObject.Find("InfoBox").transform.Find("Tutorial");
        if (level != null)
        {
            Defender catDefender = SceneObjectsKeeper.Singleton.CatDefender;
            InitMaxLevelScore(level.MaxLevelScore);
            Score = level.CurrentScore;
            FightScene = level.Background;
            PlayerPrefsManager.SetFightScene((FightSceneEnum)level.Background);
            catDefender.MaxCatHealth = level.CatLives;
            catDefender.Health = level.CurrentCatLives;
            // A default zero position is treated as unsaved, so the cat keeps its scene position.
            if (level.CurrentCatPosition != default(Vector3))
            {
                catDefender.transform.position = level.CurrentCatPosition;
            }
            catDefender.CurrentAmmo[(int)CannonShot.ChainShot].Quantity = level.ChainShot;
            catDefender.CurrentAmmo[(int)CannonShot.GrapeShot].Quantity = level.GrapeShot;
            catDefender.CurrentAmmo[(int)CannonShot.ShrapnelShell].Quantity = level.ShrapnelShell;
            catDefender.CurrentAmmo[(int)CannonShot.ChainShot].Progress = level.ChainShotPick;
            catDefender.CurrentAmmo[(int)CannonShot.ShrapnelShell].Progress = level.ShrapnelShellPick;
            catDefender.CurrentAmmo[(int)CannonShot.GrapeShot].Progress = level.GrapeShotPick;
            // The counters are redrawn after the saved quantities and progress have been applied.
            foreach (var ammo in catDefender.CurrentAmmo)
            {
                ammo.RedrawTextComponent();
            }
            catDefender.UpdateProgressHealth();
            catDefender.UpdateScore();
            GetWaveController.GenerateMouseCount = level.SurvivalMouseCount;
            FindObjectOfType<ButtonHandling>().SelectAmmoTypeInicialize(level.SelectedWeapon);
            GetWaveController.IniticalizeWaves(level.Waves);
            // The return skips the Destroy below, keeping the tutorial board active with the game
            // stopped.
            if (!IsSurvival && !PlayerPrefsManager.WasTutorialShown(LevelNumber) && level.Informations.Count > 0)
            {
                level.Informations.Sort(new InformationItemById());
                tutorial.GetComponent<Assets.Scripts.Boards.TutorialBoard>().levelInformation = level.Informations;
                tutorial.gameObject.SetActive(true);
                catDefender.gameObject.SetActive(false);
                IsGameStopped = true;
                return;
            }
        }
        // Reached when there is no level data or no tutorial to show.
        Destroy(tutorial.gameObject);
    }

    /// <summary>
    /// Stops the recording, then deletes the save if the match has ended, or otherwise saves it.
    /// Errors from the store update are swallowed.
    /// </summary>
    public void UserIsLeavingGame()
    {
        string fileName = IsSurvival ? (Helper.GetSurvivalXMLPath()) : (Helper.GetLevelXMLPath(LevelNumber));
        _everyplayRecording.StopRecording();
        if (_ended)
        {
            XMLHelper.RemoveFile(fileName);
        }
        else
        {
            SaveGame(fileName);
        }
        PlayerPrefsManager.Save();
        try
        {
            MISoomlaStore.SetCurrentShellAmount(SceneObjectsKeeper.Singleton.CatDefender.CurrentAmmo[(int)CannonShot.Shell].Quantity);
        }
        catch
        {
        }
    }

    private void RemoveSavedGameFile()
    {
        // Called from Update just after the match ends, when this flag has already been set.
        if (IsGameStopped)
        {
            string fileName = IsSurvival ? (Helper.GetSurvivalXMLPath()) : (Helper.GetLevelXMLPath(LevelNumber));
            XMLHelper.RemoveFile(fileName);
        }   
    }

    private void UserQuitApp()
    {
        UserIsLeavingGame();
    }

    /// <summary>
    /// Failures, such as a missing MouseProjectiles object, are swallowed, so ending the match
    /// carries on.
    /// </summary>
    private void HideAllShots()
    {
        try
        {
            SceneObjectsKeeper.Singleton.CatDefender.HideShots();
            GameObject.Find("MouseProjectiles").GetComponent<MouseShotPool>().SetAllInactive();
        }
        catch
        {
        }        
    }
}
