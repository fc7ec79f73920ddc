using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameControllerTests
    {
        [Fact]
        public void ScoreApplyKeepsOnlyABetterScoreAndTheFileKeepsIt()
        {
            var prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            PlayerPrefs.FilePath = prefsFile;
            Resources.Register("GameSettings", ScriptableObject.CreateInstance<GameSettings>());
            var gameObject = new GameObject("GameController");
            gameObject.SetActive(false);
            var gameController = gameObject.AddComponent<GameController>();

            GameData.Highscore = 50;
            GameController.Points = 40;
            gameController.ScoreApply();
            Assert.Equal(50, GameData.Highscore);

            GameController.Points = 70;
            gameController.ScoreApply();
            PlayerPrefs.FilePath = prefsFile + ".other";
            Assert.Equal(0, GameData.Highscore);
            PlayerPrefs.FilePath = prefsFile;
            Assert.Equal(70, GameData.Highscore);
        }
    }
}
