using System;
using System.IO;
using Assets.Scripts.Localization;
using Assets.Scripts.Services.GameData;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The settings and the start menu's small windows, in main_optim booted in-process as the host
    /// does, or in the host itself.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void SoundOffSilencesThePlaysAndIsKeptAfterAReload()
        {
            Boot().ShowSettings();
            MusicScript.Instance.GameOver();
            Run("click SoundToggle");

            var source = UiAudioManager.Instance.GetComponent<AudioSource>();
            var plays = source.PlayCount;
            UiAudioManager.Instance.PlayButtonClick();
            Assert.Equal(plays, source.PlayCount);
            Assert.False(MusicScript.Instance.GetComponent<AudioSource>().isPlaying);
            var prefsFile = PlayerPrefs.FilePath;
            PlayerPrefs.FilePath = prefsFile + ".other";
            Settings.Initialize();
            Assert.False(Settings.IsSoundsTurnedOff);
            PlayerPrefs.FilePath = prefsFile;
            Settings.Initialize();
            Assert.True(Settings.IsSoundsTurnedOff);
        }

        [Fact]
        public void UnmutingAfterTwoMutedUpdatesRestoresTheVolume()
        {
            PlayerPrefs.FilePath = Path.GetTempFileName();
            var audio = new GameObject("UiAudioManager", typeof(AudioSource)).AddComponent<UiAudioManager>();

            Settings.IsSoundsTurnedOff = true;
            audio.UpdateState();
            audio.UpdateState();
            Settings.IsSoundsTurnedOff = false;
            audio.UpdateState();

            Assert.Equal(1f, audio.GetComponent<AudioSource>().volume);
        }

        [Fact]
        public void ALanguageButtonRetextsTheShownLabelAndTheChoiceIsKept()
        {
            var ui = Boot(() =>
            {
                GameSettings.GameSessionsAmount = 6;
                GameData.Highscore = 42;
                GameData.PremiumPacks.NextTempOfferShowTime = DateTime.Now.AddDays(1);
                Assets.Scripts.Services.PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());
            });
            ui.ShowSettings();
            Run("click LanguageButton");
            Run("click Russian");

            Assert.Equal("РЕКОРД: 42", ui.BestScore.GetComponent<Text>().text);
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.Equal(SystemLanguage.Russian, LocalizationText.Language.Value);
            LocalizationText.Language.Value = SystemLanguage.French;
            Assert.Equal("BEST: 42", ui.BestScore.GetComponent<Text>().text);
        }

        [Fact]
        public void EscapeAsksToQuitAndYesEndsTheHost()
        {
            var output = BootTests.RunHost(BootTests.NewDataFolder(), "back\nshow\nclick QuitNoButton\nshow\nback\nclick QuitYesButton\nshow\n");

            var shows = output.Split("score:");
            Assert.Equal(3, shows.Length);
            Assert.Contains("[QuitDialog] buttons: QuitYesButton, QuitNoButton", shows[0]);
            Assert.DoesNotContain("QuitDialog", shows[1]);
            Assert.Contains("Application.Quit", shows[2]);
        }

        [Fact]
        public void ReleaseNoticesShowOnceAfter50SessionsThenTheGroupEveryTwoDaysUntilFollowed()
        {
            var dataFolder = BootTests.NewDataFolder();
            Directory.CreateDirectory(dataFolder);
            PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            GameSettings.GameSessionsAmount = 50;
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            GameSettings.GameSessionsAmount = 51;

            Assert.Contains("[ReleaseNotificationWindow]", BootTests.RunHost(dataFolder, "show\n"));
            Assert.Contains("[ReleaseNotificationVkGroupWindow]", BootTests.RunHost(dataFolder, "show\n"));
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddMinutes(-1));
            var output = BootTests.RunHost(dataFolder, "click ReleaseNotificationVkGroupWindowFollowUsButton\n");
            Assert.Contains("Application.OpenURL", output);
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddMinutes(-1));
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
        }

        private static UIController Boot(Action seed = null)
        {
            PlayerLoop.Clear();
            var dataFolder = BootTests.NewDataFolder();
            Directory.CreateDirectory(dataFolder);
            PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            seed?.Invoke();
            Program.Boot(dataFolder);
            return MainOptim.Canvas.GetComponent<UIController>();
        }

        private static void Run(string command)
        {
            new Commands(TextWriter.Null).Execute(command);
        }
    }
}
