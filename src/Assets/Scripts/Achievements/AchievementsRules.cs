/*
 * Tracks achievement progress in a lazily created singleton. On first access it loads unlocked
 * flags, kill and shot totals, and per-level star counts from PlayerPrefsManager. Gameplay events
 * update these in-memory counters and funnel into AchievementFullFilled, which unlocks each
 * achievement once, saves it, shows it through GameManager when one exists and reports it to
 * GameCenter. EndOfGame writes the kill and shot totals back and reports partial progress for
 * achievements still locked. The totals are saved only there, so skipping EndOfGame loses them
 * across sessions.
 */
using Assets.Scripts.Achievements;
using System;

namespace Assets.Scripts.Achievements
{
using AchievementsEnum = global::AchievementsEnum;
public class AchievementsRules
{
	/// <summary>
	/// Indexed by the achievement's integer value. An entry is true once that achievement is
	/// unlocked.
	/// </summary>
	private bool[] achievements;
	private int killedEnemies;
	private int firedCount;
	/// <summary>
	/// Holds the star count for each level, at index level number minus one. Zero means the level
	/// is not finished.
	/// </summary>
	private int[] finishedLevels;

	private AchievementsRules() {		
		//Create achievements based on save file
		Array achievementValues = Enum.GetValues(typeof(AchievementsEnum));
		achievements = new bool[achievementValues.Length];
		foreach (AchievementsEnum achievement in achievementValues) {
			achievements[(int)achievement] = PlayerPrefsManager.IsAchievementFullFilled(achievement);
		}

		//Get some statistics from PlayerPrefs (sums, and count of the levels)
		killedEnemies = PlayerPrefsManager.KilledCount;
		firedCount = PlayerPrefsManager.FiredCount;
		// Level numbers start at 1, so there is one slot fewer than NumberOfLevels. For example,
		// NumberOfLevels 11 gives 10 slots for levels 1 to 10.
		finishedLevels = new int[GameManager.NumberOfLevels - 1];
		for (int i = 1; i < GameManager.NumberOfLevels; i++) {
			finishedLevels[i-1] = PlayerPrefsManager.GetStarsForLevelCompletion(i);
		}
	}

	private static AchievementsRules instance = null;
	public static AchievementsRules Instance
		{
			get { 
						if (instance == null)
						   instance = new AchievementsRules();

						return instance;
				}
		}

	//Achievements that can or account is calculated at the end of the game
	public void EndOfGame()
	{
		//Report game scores that are acumulated through the game
		PlayerPrefsManager.KilledCount = killedEnemies;
		PlayerPrefsManager.FiredCount = firedCount;

		//GameCenter's reports are calculated
		if (killedEnemies > 0)
		{
			// Reports progress only for the lowest locked tier, scaled to a percentage of its
			// target. For example, 250 kills with the 100 tier unlocked reports 250/5 = 50 for the
			// 500 tier.
			if (!achievements[(int)AchievementsEnum.KillEnemies_100])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.KillEnemies_100, killedEnemies);
			else if (!achievements[(int)AchievementsEnum.KillEnemies_500])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.KillEnemies_500, killedEnemies/5);
			else if (!achievements[(int)AchievementsEnum.KillEnemies_1000])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.KillEnemies_1000, killedEnemies/10);
			else if (!achievements[(int)AchievementsEnum.KillEnemies_10000])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.KillEnemies_10000, killedEnemies/100);
		}

		if (firedCount > 0)
		{
			if (!achievements[(int)AchievementsEnum.Shot_100])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.Shot_100, firedCount);
			else if (!achievements[(int)AchievementsEnum.Shot_500])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.Shot_500, firedCount/5);
			else if (!achievements[(int)AchievementsEnum.Shot_1000])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.Shot_1000, firedCount/10);
			else if (!achievements[(int)AchievementsEnum.Shot_10000])
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.Shot_10000, firedCount/100);
		}

		// Counting is skipped once both level-wide achievements are unlocked.
		if (!achievements[(int)AchievementsEnum.AllLevelFinished] || !achievements[(int)AchievementsEnum.AllThreeStars])
		{
			int finishedCount = 0;
			int threeStarsCount = 0;
			for (int i = 0; i < finishedLevels.Length; i++) {
				if (finishedLevels[i] > 0)
				{
					finishedCount++;
					if (finishedLevels[i] == 3)
						threeStarsCount++;
				}
			}

			// Gives the percentage of levels finished, truncated by integer division. For example,
			// 4 of 10 levels reports 40.
			if (finishedCount > 0)
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.AllLevelFinished, (finishedCount*100/(GameManager.NumberOfLevels-1)));
			
			if (threeStarsCount > 0)
				GameCenter.Instance.ReportProgresOfAchievement(AchievementsEnum.AllThreeStars, (threeStarsCount*100/(GameManager.NumberOfLevels-1)));
		}
	}

	public void LevelGameOver()
	{
		AchievementFullFilled(AchievementsEnum.LevelGameOver);
	}

	public void LevelFinished(int stars)
	{
		// Level 0 has no slot in finishedLevels, so it unlocks nothing here.
		if (GameManager.LevelNumber > 0)
		{
			AchievementFullFilled(AchievementsEnum.LevelFinished);
			if (stars == 1)
				AchievementFullFilled(AchievementsEnum.OneStar);
			else if (stars == 2)
				AchievementFullFilled(AchievementsEnum.TwoStars);
			else if (stars == 3)
				AchievementFullFilled(AchievementsEnum.ThreeStars);
			
			//Encount newly finished level
			finishedLevels[GameManager.LevelNumber-1] = stars;
			
			// A level below 3 stars clears allStars. A level with 0 stars also clears allFinished.
			bool allStars = true;
			bool allFinished = true;
			for (int i = 0; i < finishedLevels.Length; i++) {
				if (finishedLevels[i] < 3)
				{
					allStars = false;
					if (finishedLevels[i] == 0)
						allFinished = false;
				}
			}
			
			if (allStars)
				AchievementFullFilled(AchievementsEnum.AllThreeStars);
			
			if (allFinished)
				AchievementFullFilled(AchievementsEnum.AllLevelFinished);
		}
	}

	public void KilledEnemy(MouseType mouse)
	{
		switch (mouse)
		{
		case MouseType.Drummer:
			AchievementFullFilled(AchievementsEnum.KillDrummer);
			break;

		case MouseType.Officer:
			AchievementFullFilled(AchievementsEnum.KillOfficer);
			break;

		case MouseType.Private:
			AchievementFullFilled(AchievementsEnum.KillPrivate);
			break;

		case MouseType.Sergeant:
			AchievementFullFilled(AchievementsEnum.KillSergeant);
			break;
		}

		// Counts every kill, including mouse types with no achievement of their own.
		killedEnemies++;
		if (killedEnemies >= 100)
			AchievementFullFilled(AchievementsEnum.KillEnemies_100);
		if (killedEnemies >= 500)
			AchievementFullFilled(AchievementsEnum.KillEnemies_500);
		if (killedEnemies >= 1000)
			AchievementFullFilled(AchievementsEnum.KillEnemies_1000);
		if (killedEnemies >= 10000)
			AchievementFullFilled(AchievementsEnum.KillEnemies_10000);

		// The survival score is checked only when an enemy dies, so a score reached in any other
		// way unlocks nothing until the next kill.
		if (GameManager.IsSurvival && GameManager.Score >= 25000)
			AchievementFullFilled(AchievementsEnum.SurvivalScore);
	}

	public void ShellFired(CannonShot shot)
	{
		switch (shot)
		{
		case CannonShot.ChainShot:
			AchievementFullFilled(AchievementsEnum.ChainShot);
			break;

		case CannonShot.GrapeShot:
			AchievementFullFilled(AchievementsEnum.GrapeShot);
			break;

		case CannonShot.Shell:
			AchievementFullFilled(AchievementsEnum.Shell);
			break;

		case CannonShot.ShrapnelShell:
			AchievementFullFilled(AchievementsEnum.ShrapnelShot);
			break;
		}

		// Counts every shot, whatever its type. The tiers below are checked in order, so one call
		// can unlock several of them.
		firedCount++;

		if (firedCount >= 100)
			AchievementFullFilled(AchievementsEnum.Shot_100);
		if (firedCount >= 500)
			AchievementFullFilled(AchievementsEnum.Shot_500);
		if (firedCount >= 1000)
			AchievementFullFilled(AchievementsEnum.Shot_1000);
		if (firedCount >= 10000)
			AchievementFullFilled(AchievementsEnum.Shot_10000);
	}

	public void ItemBought()
	{
		AchievementFullFilled(AchievementsEnum.BoughtItem);
	}

	//Informs GameManager if constraints were meet
	//If new achievement is fulfilled, achievement is created and reported to GameCenter
	private void AchievementFullFilled(AchievementsEnum newAchievement)
	{
		// An achievement that is already unlocked is ignored, so repeated events never save or
		// report it again.
		if (!achievements[(int)newAchievement]) {
			// Outside a numbered level, these two return without being marked, so a later call can
			// still unlock them.
			if (newAchievement == AchievementsEnum.LevelFinished || newAchievement == AchievementsEnum.FirstStart)
			{
				if (GameManager.LevelNumber < 1)
					return;
			}	

			//If achievement is new, save it localy
			PlayerPrefsManager.AchievementFullFilled(newAchievement);
			// Setting the flag after saving makes the check above skip every later call for this
			// achievement.
			achievements[(int)newAchievement] = true;

			//If GameManager is present, report new achievement
			if (GameManager.Instance != null)
				GameManager.Instance.ShowAchievementBoard(newAchievement);
				
			//Report new achievement to GameCenter
			GameCenter.Instance.ReportAchievement (newAchievement);
		}
	}
}
}
