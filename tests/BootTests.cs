using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Boots the host as a player starts the game: a new process on a data folder, fed typed
    /// commands.
    /// </summary>
    public class BootTests
    {
        [Fact]
        public void AnEarlierPlayerSeesTheStartMenuWithTheSavedBestScoreAndCoins()
        {
            var dataFolder = NewDataFolder();
            UnityEngine.PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            // No round counted yet, but the intro time is set: there is no tutorial.
            GameSettings.GameSessionsAmount = 0;
            GameData.Highscore = 42;
            GameData.Resources.Coins.Value = 120;
            GameData.PremiumPacks.NextTempOfferShowTime = DateTime.Now.AddDays(1);
            Assets.Scripts.Services.PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());

            var output = RunHost(dataFolder, "click DailyQuestsWindowCloseButton\nshow\nwait 2\nquit\n");

            Assert.DoesNotContain("Tutorial_started", output);
            Assert.Contains("TapText: Tap to play", output);
            Assert.Contains("BestScore: BEST: 42", output);
            Assert.Contains("score: 0  coins: 120  best: 42", output);
            Assert.Matches(@"hero: knight_armor\(Clone\) at -2\.6, -?[0-9.]+" + Environment.NewLine, output);
            Assert.DoesNotContain("Exception", output);
        }

        internal static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
        }

        /// <summary>
        /// A new data folder of a player with earlier sessions, past the temp offer and, unless
        /// told otherwise, the intro; more saved lines may follow.
        /// </summary>
        internal static string EarlierPlayer(int sessions, string prefs = "", bool introSeen = true)
        {
            var folder = NewDataFolder();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "PlayerPrefs.txt"), "i\tGameSessionsAmount\t" + sessions + "\ns\tPremiumPacks.NextTempOfferShowTime\t"
                + DateTime.Now.AddDays(1).ToBinary() + (introSeen ? "\ns\tNextIntroTime\t" + DateTime.Now.AddDays(1) : string.Empty) + "\n" + prefs);
            return folder;
        }

        internal static Process StartHost(string dataFolder)
        {
            return Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(Host.Program).Assembly.Location + "\" --data \"" + dataFolder + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
        }

        internal static string RunHost(string dataFolder, string commands)
        {
            using (var host = StartHost(dataFolder))
            {
                host.StandardInput.Write(commands);
                host.StandardInput.Close();
                var output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                return output;
            }
        }
    }
}
