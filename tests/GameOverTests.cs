/*
 * Checks the game-over screen, the hearts and the rate button. Most tests play a round and drop
 * the hero, or call the screen's TryToActivate directly, then read its private fields through
 * SceneKit to see which buttons and windows are active. The class implements IDisposable, and
 * xUnit calls Dispose after each test. Dispose writes back the session count and collected
 * characters captured when the instance was built, clears the revive tutorial flag, and deletes
 * the saved heart deadline. The last test launches the host on a fresh folder instead.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.UI;
using Host;
using TMPro;
using UnityEngine;
using Xunit;
using PlayerPrefs = Assets.Scripts.Services.PlayerPrefs;

namespace Game.Tests
{
    using static GameFixture;

    [Collection("Game")]
    public class GameOverTests : IDisposable
    {
        private readonly GameFixture _game;
        /// <summary>
        /// Field initializers run when xUnit builds the instance for each test, so these capture
        /// the values before the test changes them.
        /// </summary>
        private readonly int _sessions = GameSettings.GameSessionsAmount;
        private readonly string[] _collected = GameData.Characters.Collected.ToArray();

        public GameOverTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        private static GameOverScreen Screen
        {
            // The screen and its parts are private fields read through SceneKit.
            get { return (GameOverScreen)SceneKit.Get(Game.UIController, "_gameOverScreen"); }
        }

        private static bool Shown(string field)
        {
            // Tells whether the screen's field of that name, taken as a Component, has its game
            // object active.
            return ((Component)SceneKit.Get(Screen, field)).gameObject.activeSelf;
        }

        public void Dispose()
        {
            GameSettings.GameSessionsAmount = _sessions;
            GameData.Characters.Collected = _collected.ToList();
            GameData.Tutorial.IsReviveUsed = false;
            UnityEngine.PlayerPrefs.DeleteKey("HeartRecovery");
        }

        private void PlayAndFall()
        {
            // Starts a round with two taps, then drops the hero so the round ends in a game over.
            _game.Run("tap", "wait 1", "tap", "wait 0.6");
            _game.DropTheHero();
        }

        [Fact]
        public void AReviveSpendsAHeartAndPutsTheHeroBackIntoTheRoundAndADeclineEndsIt()
        {
            PlayAndFall();
            Game.Phase = 2;
            _game.Run("wait 1.5", "click ReviveButton", "wait 2");
            // Dispose deletes the saved heart deadline, so hearts start full at 5, as the hearts
            // test checks; the revive spends one.
            Assert.Equal(4, HeartsPanel.Instance.RequestHearts());
            Assert.True(GameData.Tutorial.IsReviveUsed);
            // The hero must be active and alive, and the round running again rather than over.
            Assert.True(GameController.PlayerCharacter.gameObject.activeSelf && !GameController.PlayerCharacter.IsDead);
            Assert.True(GameController.isGameStarted && !Game.isGameOver);

            _game.ToStartMenu();
            PlayAndFall();
            Game.Phase = 2;
            // The game-over screen may first show the daily quests the round moved, for 3 s.
            _game.Run("wait 1.5", "click DeclineButton", "wait 4");
            // Declining ends the round, and the restart button shows.
            Assert.True(Game.isGameOver && Shown("_restartButton"));
        }

        [Fact]
        public void AWatchedAdPaysItsRewardIntoTheCoins()
        {
            // At 11 sessions, one of up to 20 calls to TryToActivate must show the watch-ad
            // button.
            GameSettings.GameSessionsAmount = 11;
            var coins = (int)GameData.Resources.Coins.Value;
            for (var i = 0; i < 20 && !Shown("_watchAdButton"); i++)
            {
                Screen.TryToActivate();
            }

            _game.Run("click WatchAdButton", "wait 2.5", "click AdRewardWindowCloseButton", "wait 5");
            var reward = (RewardInformation)SceneKit.Get(SceneKit.Get(Game.UIController, "_adRewardWindow"), "_reward");
            // The ad reward is read from the ad reward window's RewardInformation; coins must grow
            // by exactly that amount.
            Assert.True(reward.ResourceAmount >= 100);
            Assert.Equal(coins + reward.ResourceAmount, (int)GameData.Resources.Coins.Value);
        }

        [Fact]
        public void ANewBestAfterTenSessionsShowsTheRoundsFramesToShareThenTheLeaderboard()
        {
            GameSettings.GameSessionsAmount = 10;
            // A highscore of 0 makes the round a new best.
            GameData.Highscore = 0;
            PlayAndFall();
            _game.Run("wait 2");
            var share = (ShareLastMomentsWindow)SceneKit.Get(Screen, "_shareLastMomentsWindow");
            var frames = FramesRecorder.Instance.Frames;
            // More than 10 frames were recorded, and the share window shows one of them as its
            // first RawImage.
            Assert.True(frames.Count > 10);
            Assert.Contains(share.GetComponentsInChildren<UnityEngine.UI.RawImage>()[0].texture, frames);
            // The best is stored as the round's points.
            Assert.Equal(GameController.Points, GameData.Highscore);

            _game.Run("click ShareLastMomentsWindowCloseButton", "wait 1");
            Assert.True(Shown("_leaderboards") && Shown("_openShareLastMomentsButton"));

            // After the game-over replay, the share button's window replays the frames, and again.
            ((LastMoments)SceneKit.Get(Screen, "_lastMoments")).Show(frames, FramesRecorder.Instance.FrameTime);
            for (var i = 0; i < 2; i++)
            {
                _game.Run("click OpenShareLastMomentsButton");
                Assert.Contains(share.GetComponentsInChildren<UnityEngine.UI.RawImage>()[0].texture, frames);
                _game.Run("click ShareLastMomentsWindowCloseButton", "wait 1");
            }
        }

        [Fact]
        public void TheScreenKeepsANewBestFromSessionSixAndATestDriveOrAnOwnedSetOffersNoOtherSkin()
        {
            GameSettings.GameSessionsAmount = 7;
            foreach (var model in Game.UIController.DailyQuestsWindow.ViewModels)
            {
                model.IsUpdated = false;
            }

            GameData.Highscore = 10;
            GameController.Points = 30;
            Screen.TryToActivate();
            // At 7 sessions, a 30-point round over a best of 10 saves the new best, yet the share
            // window stays hidden, unlike at 10 sessions in the test above.
            Assert.Equal(30, GameData.Highscore);
            Assert.False(Shown("_shareLastMomentsWindow"));

            Screen.Hide(true);
            // With a test drive of character 2, the screen offers the buy-skin button and no king
            // reward, and it ends the test drive.
            GameData.Characters.TestDriveCharacterIndex = 2;
            Screen.TryToActivate();
            Assert.True(Shown("_buySkinButton") && !Shown("_kingRewardButton"));
            Assert.False(GameData.Characters.IsTestDriveActive);

            Screen.Hide(true);
            // With every character collected, SetData with a random not-owned helmet id hides the
            // buy-skin button.
            GameData.Characters.Collected = Game.CharacterList.Select(c => c.Id).ToList();
            ((BuySkinButton)SceneKit.Get(Screen, "_buySkinButton")).SetData(Game.RandomNotOwnedHelmetId);
            Assert.False(Shown("_buySkinButton"));
        }

        [Fact]
        public void TheHeartsKeepOneDeadlineThatEachReviveMovesOnAndABuyRestores()
        {
            var hearts = HeartsPanel.Instance;
            // Reads the text of one of the panel's private TMP_Text fields.
            Func<string, string> text = field => ((TMP_Text)SceneKit.Get(hearts, field)).text;
            Assert.Equal(5, hearts.RequestHearts());
            // Two revives from 5 leave 3 hearts with one shared deadline; the 10:00 timer shows
            // the time to the next heart.
            hearts.Revive();
            hearts.Revive();
            hearts.Show();
            Assert.Equal("3", text("_count"));
            Assert.Equal("10:00", text("_timer"));

            // Sets the deadline 1300 s ahead. The asserted texts fit 600 s per heart: 3 hearts
            // missing leaves 2, and 1300 − 2 × 600 = 100 s, shown as 01:40.
            PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(1300));
            _game.Run("wait 0.1");
            Assert.Equal("2", text("_count"));
            Assert.Equal("01:40", text("_timer"));

            PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(3000));
            // Buying hearts restores all 5 and hides the timer.
            _game.Run("click PlusHearts", "click BuyHeartsYesButton");
            Assert.Equal(5, hearts.RequestHearts());
            Assert.False(((TMP_Text)SceneKit.Get(hearts, "_timer")).gameObject.activeSelf);

            // A revive after the deadline has passed counts from now.
            PlayerPrefs.SetDateTime("HeartRecovery", UnbiasedTime.Instance.Now().AddSeconds(-5));
            // Only one heart is missing then, so 4 remain.
            hearts.Revive();
            Assert.Equal(4, hearts.RequestHearts());
        }

        [Fact]
        public void APressedRateButtonStaysPressedAtTheNextLaunchOfTheSameVersion()
        {
            var folder = BootTests.NewDataFolder();
            Directory.CreateDirectory(folder);
            // Each line holds a type letter, a key and a value, separated by tabs: i for integer,
            // f for float. The rate button is marked pressed at version 1.1.
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "i\tGameSessionsAmount\t6\ni\tIsRateButtonPressed\t1\nf\tVersion\t1.1\n");
            BootTests.RunHost(folder, "quit\n");
            // After a launch and quit, the host's saved prefs must still hold the pressed flag.
            Assert.Contains("IsRateButtonPressed\t1", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.txt")));
        }
    }
}
