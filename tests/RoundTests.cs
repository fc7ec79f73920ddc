/*
 * Round tests drive a whole round and the game controller's scoring, coin settlement, phases and
 * spawn timers, stepping Unity's player loop one frame at a time. A tap starts a round,
 * DashIntoAMonsterAhead feeds it kills and DropTheHero ends it. ScoreApply, OnGameOver and
 * GameReset are also called directly to check what ends up in PlayerPrefs and GameData. Private
 * counters are read by reflection through SceneKit, and Frames steps a given number of frames.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    using static GameFixture;

    [Collection("Game")]
    public class RoundTests
    {
        private readonly GameFixture _game;

        public RoundTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void ARoundScoresKillsAndEndsWithTheCoinsAndBestKeptThenTheNextOneStarts()
        {
            GameData.Highscore = 0;
            var sessions = GameSettings.GameSessionsAmount;
            var roundsStarted = 0;
            // Counts RoundStarted events: the first tap must raise one and the tap after the
            // restart a second.
            GameController.RoundStarted += () => roundsStarted++;

            _game.Run("tap");
            Assert.True(GameController.isGameStarted);
            // Starting a round adds one to the session count.
            Assert.Equal(sessions + 1, GameSettings.GameSessionsAmount);
            Assert.Equal(1, roundsStarted);
            Assert.False(Ui.TapText.gameObject.activeSelf);

            _game.Run("wait 1", "tap", "wait 0.6", "tap", "wait 0.6");
            var hero = GameController.PlayerCharacter;
            Assert.True(GameController.Points > 0);
            // Points are the hero's distance divided by 4 and rounded up: a Dist of 13 gives 4
            // points.
            Assert.Equal((int)Math.Ceiling(hero.Dist / 4), GameController.Points);
            Assert.Equal(GameController.Points.ToString(), Ui.Score.text);

            // A monster standing ahead is dashed into until it dies; its coins fly to the counter.
            var flying = 0;
            // Up to ten dashes are tried until a kill sends coins flying. Each dash must be made
            // by the hero, and after three seconds the counter must have grown by at least the
            // flying coins.
            for (var i = 0; i < 10 && flying == 0; i++)
            {
                var coins = GameController.Coins;
                Assert.Equal(hero.gameObject, _game.DashIntoAMonsterAhead());
                flying = Object.FindObjectOfType<CoinPullScript>().GetComponentsInChildren<CoinScript>().Length;
                _game.Run("wait 3");
                // Gold picked up on the way may add to them.
                Assert.True(GameController.Coins >= coins + flying);
            }
            Assert.True(flying > 0);

            // The hero falls into the trigger under the level: the round's coins and score are kept.
            var points = GameController.Points;
            _game.DropTheHero();
            // The game-over screen may first show the daily quests the kills moved, for 3 s.
            _game.Run("wait 7");
            Assert.True(hero.IsDead);
            Assert.True(GameController.Instance.isGameOver);
            // The round's coin count must have been saved, and the highscore set to the round's
            // points.
            Assert.Equal((int)GameController.Coins, (int)GameData.Resources.Coins.Value);
            Assert.Equal(points, GameData.Highscore);
            Assert.Equal(points.ToString(), Ui.Score.text);

            _game.Run("click RestartButton", "wait 0.5");
            // Restart zeroes the points, builds a new hero object and shows the tap hint, while
            // the best label shows the kept score.
            Assert.Equal(0, GameController.Points);
            Assert.NotSame(hero, GameController.PlayerCharacter);
            Assert.True(Ui.TapText.gameObject.activeSelf);
            Assert.Equal("BEST: " + points, Ui.BestScore.GetComponent<UnityEngine.UI.Text>().text);
            _game.Run("tap");
            Assert.True(GameController.isGameStarted);
            Assert.Equal(2, roundsStarted);
        }

        [Fact]
        public void ScoreApplyKeepsOnlyABetterScoreAndTheFileKeepsIt()
        {
            GameData.Highscore = 50;
            GameController.Points = 40;
            // 40 against a best of 50 leaves 50; 70 replaces it.
            Game.ScoreApply();
            Assert.Equal(50, GameData.Highscore);

            GameController.Points = 70;
            Game.ScoreApply();
            var prefsFile = PlayerPrefs.FilePath;
            // Pointing PlayerPrefs at another file reads 0 and pointing back reads 70, so the best
            // was written to the file and not only held in memory.
            PlayerPrefs.FilePath = prefsFile + ".other";
            Assert.Equal(0, GameData.Highscore);
            PlayerPrefs.FilePath = prefsFile;
            Assert.Equal(70, GameData.Highscore);
        }

        [Theory]
        [InlineData(false, 30)]
        [InlineData(true, 45)]
        public void TheRoundsCoinsAreSettledOnceAndThePiggyBankAddsHalf(bool piggyBank, int earned)
        {
            var collected = GameData.Characters.Collected;
            // With slot 1 collected, the piggy bank adds half of the round's 30 coins, 30 + 15 =
            // 45; without it the gain is 30. Two GameReset calls after OnGameOver must still
            // settle the coins once.
            GameData.Characters.Collected = piggyBank ? collected.Append(Game.CharacterList[1].Id).ToList() : collected;
            var saved = (int)GameData.Resources.Coins.Value;
            GameController.Coins = saved + 30;

            Game.OnGameOver(false);
            Game.GameReset();
            Game.GameReset();

            // The collection is put back before asserting, so a failure does not leave slot 1
            // owned.
            GameData.Characters.Collected = collected;
            Assert.Equal(saved + earned, (int)GameData.Resources.Coins.Value);
            Assert.Equal(saved + earned, (int)GameController.Coins);
        }

        [Fact]
        public void PhasesAdvanceAtTheirBordersAndSummerlandHoldsForItsBlocks()
        {
            GameSettings.GameSessionsAmount = 2;
            Game.GameReset();
            var level = Game.LevelController;

            // Points just past each border are stepped one frame: phase 1 at 51, phase 2 with
            // unlockable time at 101, and at 151 phase 2 stays while boss time starts.
            GameController.Points = 51;
            PlayerLoop.Step();
            Assert.Equal(1, Game.Phase);
            Assert.False(level.IsUnlockableTime);

            GameController.Points = 101;
            PlayerLoop.Step();
            Assert.Equal(2, Game.Phase);
            Assert.True(level.IsUnlockableTime);

            GameController.Points = 151;
            PlayerLoop.Step();
            Assert.Equal(2, Game.Phase);
            Assert.True(level.IsBossTime);

            // In summerland the phase holds at 2; one frame in another world lets it advance to 3.
            Game.CurWorld = "volcano";
            PlayerLoop.Step();
            Game.CurWorld = "summerland";
            Assert.Equal(3, Game.Phase);

            // Past the last phase each call moves the border on by 100.
            Game.Phase = Game.PhaseBorders.Length - 1;
            // From the last phase, two UpdatePhase calls keep the phase and move _nextBorder by 2
            // × 100 = 200.
            var border = (int)Host.SceneKit.Get(Game, "_nextBorder");
            Game.UpdatePhase();
            Game.UpdatePhase();
            Assert.Equal(Game.PhaseBorders.Length - 1, Game.Phase);
            Assert.Equal(border + 200, (int)Host.SceneKit.Get(Game, "_nextBorder"));
        }

        [Fact]
        public void AChestIsDueEveryChestCountdownAndAScrollOnlyWithATowerLevel()
        {
            var spawn = Game.LevelController.SpawnController;
            var hero = GameController.PlayerCharacter;
            // Far from its start, the hero earns one point a frame.
            hero.StartX = -1e6f;
            hero.Dist = 1e6f;
            spawn.IsChestTime = spawn.IsScrollTime = false;

            // _curPointsToChest drops by one each frame: one frame short no chest is due, and the
            // last frame sets IsChestTime and reloads the countdown with PointsToChest.
            var toChest = (int)Host.SceneKit.Get(Game, "_curPointsToChest");
            Frames(toChest - 1);
            Assert.False(spawn.IsChestTime);
            Frames(1);
            Assert.True(spawn.IsChestTime);
            Assert.Equal(Game.PointsToChest, (int)Host.SceneKit.Get(Game, "_curPointsToChest"));

            // At tower level 0 the scroll countdown runs out without a scroll and is reloaded with
            // PointsToScroll; at level 1 a full countdown sets IsScrollTime. The level goes back
            // to 0 before asserting.
            Frames((int)Host.SceneKit.Get(Game, "_curPointsToScroll"));
            Assert.False(spawn.IsScrollTime);
            Assert.Equal(Game.PointsToScroll, (int)Host.SceneKit.Get(Game, "_curPointsToScroll"));
            GameData.Tower.CurrentLevel.Value = 1;
            Frames(Game.PointsToScroll);
            GameData.Tower.CurrentLevel.Value = 0;
            Assert.True(spawn.IsScrollTime);
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                PlayerLoop.Step();
            }
        }
    }
}
