using UnityEngine;

/// <summary>
/// The game service (survival leaderboard and achievements) over UnityEngine.Social. Signs in when
/// first made if the player chose automatic sign-in.
/// </summary>
public class GameCenter
{
    public const string SurvivalLeaderboard = "survival";

    private static GameCenter instance = null;
    public static GameCenter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameCenter();
                if (PlayerPrefsManager.AutomaticSignIn)
                {
                    instance.SignIn();
                }
            }
            return instance;
        }
    }

    public bool GetIsSignedIn
    {
        get { return Social.localUser.authenticated; }
    }

    public void SignIn()
    {
        Social.localUser.Authenticate(success => { });
    }

    public void ReportScore(int score)
    {
        Social.ReportScore(score, SurvivalLeaderboard, success => { });
    }

    /// <summary>
    /// The achievement's name is its id on the service.
    /// </summary>
    public void ReportAchievement(AchievementsEnum achievement)
    {
        ReportProgresOfAchievement(achievement, 100);
    }

    public void ReportProgresOfAchievement(AchievementsEnum achievement, double percent)
    {
        Social.ReportProgress(achievement.ToString(), percent, success => { });
    }
}
