/*
 * Checks daily quests in two ways. The round test joins the shared "Game" collection: it sets a
 * kill quest one kill short, plays until the quest completes, and claims its reward through the
 * quests window. The rules tests stay outside that collection. One launches the host on an earlier
 * player's data folder with BootTests.RunHost, feeding it newline-separated commands, then reads
 * back the prefs file the host wrote through the Goals helper. The other rolls a reward many times
 * on a bare RewardInformation.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Services;
using Assets.Scripts.UI.Windows.RewardWindows;
using TMPro;
using Xunit;
using Object = UnityEngine.Object;
using Prefs = Assets.Scripts.Services.PlayerPrefs;

namespace Game.Tests
{
    [Collection("Game")]
    public class DailyQuestsRoundTests
    {
        private readonly GameFixture _game;

        public DailyQuestsRoundTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void AKillInARoundCompletesTheQuestAndItsRewardFliesToTheCoins()
        {
            var quest = DailyQuestsManager.DailyQuestsModels.First(m => m.Type == DailyQuestModel.QuestType.KillMonsters);
            // One below the goal, so a single kill completes the quest; for example, a goal of 5
            // sets progress to 4.
            quest.Progress = quest.Goal - 1;
            _game.Run("tap", "wait 1");
            // At most 10 dashes, stopping once the quest is complete.
            for (var i = 0; i < 10 && !quest.IsComplete; i++)
            {
                _game.DashIntoAMonsterAhead();
            }
            // Both flags must be set right after the kill.
            Assert.True(quest.IsComplete && quest.IsUpdated);

            // After the round the completed quest brings the window up in place of the start menu.
            _game.DropTheHero();
            // After 7 s of game over, restarting must show the daily quests window.
            _game.Run("wait 7", "click RestartButton", "wait 0.5");
            Assert.True(GameController.Instance.UIController.DailyQuestsWindow.IsShown);
            // Coins before claiming, read from saved data.
            var coins = (int)GameData.Resources.Coins.Value;
            _game.Run("click DailyQuestView(Clone)");
            // The reward amount is the first text in the reward window, parsed as a whole number.
            var amount = int.Parse(Object.FindObjectOfType<DailyQuestRewardWindow>().GetComponentsInChildren<TMP_Text>()[0].text);
            _game.Run("click DailyQuestRewardWindowCloseButton", "wait 5");
            // Saved coins and the in-game counter must both have grown by exactly that amount, and
            // the quest must be finished.
            Assert.Equal(coins + amount, (int)GameData.Resources.Coins.Value);
            Assert.Equal(coins + amount, (int)GameController.Coins);
            Assert.True(quest.IsFinished);
        }
    }

    /// <summary>
    /// No collection attribute, so these tests do not use the shared game fixture.
    /// </summary>
    public class DailyQuestsRulesTests
    {
        [Fact]
        public void TheDaysDrawIsKeptOnRestartAndRenewedTheNextDayAndADiscardNeedsAYes()
        {
            var folder = BootTests.EarlierPlayer(6);
            var prefsFile = Path.Combine(folder, "PlayerPrefs.txt");

            // The launch shows the day's quests; no keeps the quest, yes drops it; closing goes to the menu.
            var output = BootTests.RunHost(folder, "show\nclick discardButton\nclick DiscardNoButton\nclick discardButton\nclick DiscardYesButton\n"
                + "click DailyQuestsWindowCloseButton\nshow\nquit\n");
            // Everything printed before the first "score:" belongs to the launch, before the
            // window is closed.
            var atLaunch = output.Substring(0, output.IndexOf("score:", StringComparison.Ordinal));
            Assert.Contains("[DailyQuestsWindow]", atLaunch);
            Assert.Contains("QuestsTutorialHint", atLaunch);
            Assert.DoesNotContain("TapText", atLaunch);
            Assert.Contains("TapText: Tap to play", output.Substring(atLaunch.Length));
            // Goals also points the prefs at the host's file, so the Prefs reads below see what
            // that launch saved.
            var goals = Goals(prefsFile);
            Assert.True(Prefs.GetBoolean("DailyQuests.KillMonsters.IsFinished", false));
            Assert.False(Prefs.GetBoolean("DailyQuests.OpenChests.IsFinished", true));
            Assert.True(GameData.IsQuestsTutorialComplete);

            // A second launch on the same day must keep the draw: the same goals, and the
            // discarded quest still finished.
            BootTests.RunHost(folder, "quit\n");
            Assert.Equal(goals, Goals(prefsFile));
            Assert.True(Prefs.GetBoolean("DailyQuests.KillMonsters.IsFinished", false));

            // Backdating the day and setting OpenChests progress to 2 in the loaded prefs makes
            // the next launch find a draw from yesterday.
            Prefs.SetDateTime("DailyQuests.Day", DateTime.Today.AddDays(-1));
            Prefs.SetInt("DailyQuests.OpenChests.Progress", 2);
            BootTests.RunHost(folder, "quit\n");
            // Called only to reload the file. The renewed draw must clear the finished flag and
            // the progress, and store today as the day.
            Goals(prefsFile);
            Assert.False(Prefs.GetBoolean("DailyQuests.KillMonsters.IsFinished", true));
            Assert.Equal(0, Prefs.GetInt("DailyQuests.OpenChests.Progress", -1));
            Assert.Equal(DateTime.Today, Prefs.GetDateTime("DailyQuests.Day", DateTime.MinValue));
        }

        [Fact]
        public void TheRewardRollTakesWholeStepsFromTheMinimumAndNeverPassesTheMaximum()
        {
            var reward = new RewardInformation();
            // Minimum 100, maximum 350, step 100: over 200 rolls only 100, 200 and 300 may appear,
            // since 400 would pass 350.
            Host.SceneKit.Set(reward, "_minAmount", 100, "_maxAmount", 350, "_step", 100);
            var amounts = Enumerable.Range(0, 200).Select(i =>
            {
                reward.RecalculateResourceAmount();
                return reward.ResourceAmount;
            }).Distinct().OrderBy(a => a);
            Assert.Equal(new[] { 100, 200, 300 }, amounts);
        }

        /// <summary>
        /// Reloads the file the host wrote and returns the quests' goals.
        /// </summary>
        private static string Goals(string prefsFile)
        {
            UnityEngine.PlayerPrefs.FilePath = prefsFile;
            // Goals are listed in the enum's name order and joined with commas; a missing goal
            // reads as 0.
            return string.Join(",", Enum.GetNames(typeof(DailyQuestModel.QuestType)).Select(t => Prefs.GetInt("DailyQuests." + t + ".Goal", 0)));
        }
    }
}
