using System;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ScoreTests
    {
        private static void AddScore(string userId, string name, int score)
        {
            // A null error means the request succeeded; the name is escaped because it contains
            // spaces, and every field travels in the query string.
            Assert.Null(new WWW(string.Format("{0}/Services/RenvoNixService.svc/AddScore?GameGuid={1}&UserId={2}&UserName={3}&Score={4}&rnd=1",
                ScoreScript.serviceAddress, ScoreScript.gameGuid, userId, Uri.EscapeDataString(name), score)).error);
        }

        /// <summary>A survival match that ends at once with the given score.</summary>
        private static void LoseSurvival(Play play, int score)
        {
            play.Run("scene SelectBackgroundScene", "click Canvas/ButtonContainer/button_1");
            // The score is set only after the fight scene is running, then 100 damage ends the cat
            // and one frame lets the game record the loss.
            GameManager.Score = score;
            SceneObjectsKeeper.Singleton.CatDefender.ReceiveDamage(100);
            play.Run("frames 1");
        }

        [Fact]
        public void HighScoresShowTheOnlineTableWithTheOwnRowAndTheLocalTopTen()
        {
            using (var play = new Play())
            {
                // The player's 350 is recorded first, then eleven rows scoring 1001 to 1011 are
                // posted, so the player ranks twelfth.
                LoseSurvival(play, 350);
                for (int i = 1; i <= 11; i++)
                {
                    AddScore("other" + i, "A very long name " + i, 1000 + i);
                }
                play.Run("scene ScoreScene");
                Assert.False(Play.Find("Canvas/Loading").activeSelf);
                string[] names = Play.Get<Text>("Canvas/GlobalScore/Panel/txtNames").text.Split(Environment.NewLine);
                string[] places = Play.Get<Text>("Canvas/GlobalScore/Panel/txtPlaces").text.Split(Environment.NewLine);
                string[] points = Play.Get<Text>("Canvas/GlobalScore/Panel/txtPoints").text.Split(Environment.NewLine);
                // Names are cut to twelve characters, so "A very long name 11" shows as "A very
                // long ", and the top row holds the best score, 1011.
                Assert.Equal("A very long ", names[0]);
                Assert.Equal("1011", points[0]);
                // Row 10 is an ellipsis between the top ten and the player's own row at index 11,
                // which carries the colour tag with place 12 and score 350.
                Assert.Equal("...", names[10]);
                Assert.Equal("<color=#fcff00>12.", places[11]);
                Assert.Equal("<color=#fcff00>350", points[11]);
                Assert.StartsWith("<color=#fcff00>" + PlayerPrefsManager.UserName, names[11]);

                // Switching tabs shows the local panel, hides the global one and recolours the
                // local button's text.
                play.Run("click Canvas/MenuButtons/LocalButton");
                Assert.True(Play.Find("Canvas/LocalScore").activeSelf);
                Assert.False(Play.Find("Canvas/GlobalScore").activeSelf);
                Assert.Equal(new Color(0.968f, 1.0f, 0.69f), Play.Get<Text>("Canvas/MenuButtons/LocalButton/Text").color);
                string[] local = Play.Get<Text>("Canvas/LocalScore/txtPoints").text.Split(Environment.NewLine);
                // Ten slots with unfilled ones as 0; the trailing empty string comes from a
                // newline after the last score.
                Assert.Equal(new[] { "350", "0", "0", "0", "0", "0", "0", "0", "0", "0", "" }, local);

                // 1050 beats every posted score up to 1011, so the player's highlighted row moves
                // to place 1, and Single also proves only one row is highlighted.
                LoseSurvival(play, 1050);
                play.Run("scene ScoreScene");
                places = Play.Get<Text>("Canvas/GlobalScore/Panel/txtPlaces").text.Split(Environment.NewLine);
                Assert.Equal("<color=#fcff00>1.", places.Single(p => p.StartsWith("<color")));
            }
        }

        [Fact]
        public void ScoreAnswersThatFailOrLackTheFlagGiveNoRows()
        {
            // The same valid row is used in all three answers, so only the envelope differs.
            const string row = "{\"Name\":\"a\",\"UserId\":\"u\",\"ScoreId\":3,\"Score\":40,\"Order\":1}";
            // An answer with IsSuccess false, or with no IsSuccess at all, gives an empty list
            // even though rows are present.
            Assert.Empty(JsonScoreHelper.GetScores("{\"IsSuccess\":false,\"ResponseValue\":[" + row + "]}"));
            Assert.Empty(JsonScoreHelper.GetScores("{\"ResponseValue\":[" + row + "]}"));
            // With the flag true, extra envelope fields are ignored and each row's five fields map
            // onto the detail object.
            RenvoNixScoreDetail detail = JsonScoreHelper.GetScores("{\"IsSuccess\":true,\"Message\":\"\",\"OptionalInfo\":1,\"ResponseValue\":[" + row + "]}").Single();
            Assert.Equal(("a", "u", 3, 40, 1), (detail.Name, detail.UserId, detail.ScoreId, detail.Score, detail.Order));
        }

        [Fact]
        public void LocalTopTenKeepsTenScoresInDescendingOrder()
        {
            using (var play = new Play())
            {
                // The seed file holds only three scores; recording 600 yields ten entries sorted
                // high to low and padded with zeros.
                XMLHelper.Serialize(new[] { 900, 500, 100 }, Helper.GetLocalScorePath());
                LoseSurvival(play, 600);
                Assert.Equal(new[] { 900, 600, 500, 100, 0, 0, 0, 0, 0, 0 }, XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath()));

                // With a full list, 5 is below the lowest entry (10) and changes nothing; 85 goes
                // between 90 and 80 and pushes 10 off the end.
                XMLHelper.Serialize(new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }, Helper.GetLocalScorePath());
                LoseSurvival(play, 5);
                Assert.Equal(new[] { 100, 90, 80, 70, 60, 50, 40, 30, 20, 10 }, XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath()));
                LoseSurvival(play, 85);
                Assert.Equal(new[] { 100, 90, 85, 80, 70, 60, 50, 40, 30, 20 }, XMLHelper.DeserializeObject<int[]>(Helper.GetLocalScorePath()));
            }
        }
    }
}
