/*
 * Runs first-launch flows in a separate host process and checks the text it prints. One flow uses
 * a fresh data folder and one uses a folder for an earlier player who has not seen the intro. The
 * first test talks to the host line by line, tapping until the hero's line loses its tutorial
 * mark, then plays on through the intro into a round. The second checks the intro's pause and the
 * next intro time saved in the prefs. TutorialRestartTests works on the shared in-process game
 * instead and checks a death inside the tutorial.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The first launch's tutorial and the followers' intro, as a new player meets them.
    /// </summary>
    public class TutorialTests
    {
        [Fact]
        public void AFreshStartRunsTheTutorialToTheStartTriggerThenTheIntroAndARoundScoringFromZero()
        {
            using (var host = BootTests.StartHost(BootTests.NewDataFolder()))
            {
                // The hero waits in the tutorial block with the tap hint; taps dash it through the
                // block, and a death starts it again.
                var output = new StringBuilder();
                // Starting with the mark makes the loop run at least once. It stops at the first
                // hero line without "(tutorial)" or after 80 taps.
                string line = "(tutorial)";
                for (var taps = 0; taps <= 80 && line.Contains("(tutorial)"); taps++)
                {
                    // The first pass only shows the state; later passes tap, wait half a second
                    // and show. Reading up to and including each hero line keeps the reads in step
                    // with the shows, so the loop always tests the latest hero line.
                    host.StandardInput.WriteLine(taps == 0 ? "show" : "tap\nwait 0.5\nshow");
                    while (!(line = host.StandardOutput.ReadLine()).StartsWith("hero:"))
                    {
                        output.AppendLine(line);
                    }
                    output.AppendLine(line);
                }

                // After the tutorial the host waits, taps through the intro, taps into a round,
                // shows the score and quits. ReadToEnd returns once the host closes its output.
                host.StandardInput.Write("wait 2\nshow\ntap\nwait 3\ntap\nwait 0.3\nshow\nquit\n");
                output.Append(host.StandardOutput.ReadToEnd());
                host.WaitForExit();
                var text = output.ToString();
                // Three checks follow. The text before the first hero line holds the tap hint, and
                // the first hero line puts the hero at -37.0 in the tutorial. The text up to the
                // second hero line, which covers the first tap, no longer shows the hint.
                var firstHero = text.IndexOf("hero:", StringComparison.Ordinal);
                Assert.Contains("TutorialTapHint: Tap to start", text.Substring(0, firstHero));
                Assert.Matches(@"^hero: knight_armor\(Clone\) at -37\.0, -?[0-9.]+ \(tutorial\)", text.Substring(firstHero));
                Assert.DoesNotContain("TutorialTapHint", text.Substring(firstHero, text.IndexOf("hero:", firstHero + 1, StringComparison.Ordinal) - firstHero));
                // The intro's pause is searched for only after the tutorial's finish marker,
                // because it must follow it.
                var intro = text.IndexOf("IntroPause", text.IndexOf("Fifnish_Tutorial", StringComparison.Ordinal), StringComparison.Ordinal);
                Assert.True(intro > 0, text);
                Assert.Contains("TapText: Tap to play", text.Substring(intro));
                // The last score is 0 or 1, as the round counts from zero after the tutorial.
                Assert.Matches("^score: [01] ", text.Substring(text.LastIndexOf("score:", StringComparison.Ordinal)));
                Assert.DoesNotContain("Exception", text);
            }
        }

        [Fact]
        public void TheIntroPlaysPausesAndReturnsToTheStartUntilTheNextDay()
        {
            // This player has not seen the intro, and no tutorial runs for them.
            var folder = BootTests.EarlierPlayer(2, introSeen: false);

            var output = BootTests.RunHost(folder, "show\ntap\nwait 2\nshow\ntap\nwait 3\nshow\nquit\n");

            var pause = output.IndexOf("IntroPause", StringComparison.Ordinal);
            // Before the pause the hero waits at the start prompt at -2.6.
            Assert.Matches(@"hero: knight_armor\(Clone\) at -2\.6, -?[0-9.]+ \(start prompt\)", output.Substring(0, pause));
            Assert.Contains("TapText: Tap to play", output.Substring(pause));
            Assert.DoesNotContain("(tutorial)", output);
            // Reading the host's prefs file, the next intro must fall between 23 and 24 hours from
            // now.
            UnityEngine.PlayerPrefs.FilePath = Path.Combine(folder, "PlayerPrefs.txt");
            var next = DateTime.Parse(Assets.Scripts.Services.PlayerPrefs.GetString("NextIntroTime", string.Empty));
            Assert.InRange(next, DateTime.Now.AddHours(23), DateTime.Now.AddHours(24));
            Assert.DoesNotContain("Exception", output);
        }
    }

    [Collection("Game")]
    public class TutorialRestartTests
    {
        private readonly GameFixture _game;

        public TutorialRestartTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void ADeathInTheTutorialStartsItAgainAtItsSpawnKeepingNoCoinsNorBest()
        {
            var game = GameController.Instance;
            // Coins and best are read first, so a tutorial death can be shown to leave both as
            // they were.
            var coins = (int)GameData.Resources.Coins.Value;
            var best = GameData.Highscore;
            // As GameController.Start sets up a first launch.
            game.IsTutorial = GameController.isGameStarted = true;
            game.GameReset();
            var hero = GameController.PlayerCharacter;
            // 5 coins taken during the tutorial must be gone after the death, so the coins
            // afterwards equal the coins before.
            GameController.AddCoin(5);
            _game.DropTheHero();
            _game.Run("wait 1.5");
            var next = GameController.PlayerCharacter;
            // The flag is cleared before the checks, so a failing check does not leave the shared
            // game in tutorial mode.
            game.IsTutorial = false;

            Assert.True(hero.IsDead);
            // The dead hero's object has been destroyed, which Unity's bool conversion reports as
            // false, and a new hero stands at the tutorial spawn.
            Assert.False(hero);
            Assert.False(next.IsDead);
            Assert.Equal(game.TutorialSpawn.transform.position.x, next.transform.position.x, 1);
            Assert.True(GameController.isGameStarted);
            Assert.Equal(coins, (int)GameController.Coins);
            Assert.Equal(coins, (int)GameData.Resources.Coins.Value);
            Assert.Equal(best, GameData.Highscore);
        }
    }
}
