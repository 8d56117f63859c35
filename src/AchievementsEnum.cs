/*
 * Lists every achievement. AchievementsRules uses each value's integer as an index into an array
 * sized to the value count, so values must stay implicit and contiguous from zero.
 */
using UnityEngine;
using Assets.Scripts.Achievements;

public enum AchievementsEnum
{
		FirstStart,
		LevelGameOver,
		LevelFinished,
		OneStar,
		TwoStars,
		ThreeStars,
		KillDrummer,
		KillOfficer,
		KillSergeant,
		KillEnemies_100,
		KillEnemies_500,
		KillEnemies_1000,
		KillEnemies_10000,
		KillPrivate,
		BoughtItem,
		Shell,
		SlugShot,
		AllLevelFinished,
		AllThreeStars,
		Shot_100,
		Shot_500,
		Shot_1000,
		Shot_10000,
		ChainShot,
		ShrapnelShot,
		GrapeShot,
		SurvivalScore
}
