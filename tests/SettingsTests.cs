/*
 * Drives the settings window, the language picker, the quit dialog and the release notices. It
 * does this either on the shared in-process game, which each test first returns to the start menu,
 * or by running the host as a separate process on a data folder and reading what it prints. The
 * in-process tests change shared static state such as the sound flag and the language. They set it
 * back before they end, because the next test in the "Game" collection sees the same game.
 */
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
    using static GameFixture;

    /// <summary>
    /// The settings and the start menu's small windows, in main_optim booted in-process as the host
    /// does, or in the host itself.
    /// </summary>
    [Collection("Game")]
    public class SettingsTests
    {
        private readonly GameFixture _game;

        /// <summary>
        /// xUnit builds one instance per test, so the return to the start menu happens before every
        /// test in this class.
        /// </summary>
        public SettingsTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void SoundOffSilencesThePlaysAndIsKeptAfterAReload()
        {
            Ui.ShowSettings();
            // Ending the round before the toggle gives the music something to stop, so the later
            // check that it is not playing depends on the toggle.
            MusicScript.Instance.GameOver();
            _game.Run("click SoundToggle");

            var source = UiAudioManager.Instance.GetComponent<AudioSource>();
            // This is the count before a muted click, which must leave it unchanged: 7 before
            // gives 7 after.
            var plays = source.PlayCount;
            UiAudioManager.Instance.PlayButtonClick();
            Assert.Equal(plays, source.PlayCount);
            Assert.False(MusicScript.Instance.GetComponent<AudioSource>().isPlaying);
            var prefsFile = PlayerPrefs.FilePath;
            // Pointing the prefs at another file and initializing again shows the flag is read
            // from the file. The other file has no flag, so sound reads as on; back on the real
            // file it reads as off.
            PlayerPrefs.FilePath = prefsFile + ".other";
            Settings.Initialize();
            Assert.False(Settings.IsSoundsTurnedOff);
            PlayerPrefs.FilePath = prefsFile;
            Settings.Initialize();
            Assert.True(Settings.IsSoundsTurnedOff);
            // Toggling the sound back and closing the window leaves the shared game as the next
            // test expects it.
            _game.Run("click SoundToggle", "click SettingsCloseButton");
        }

        [Fact]
        public void UnmutingAfterTwoMutedUpdatesRestoresTheVolume()
        {
            var audio = UiAudioManager.Instance;

            // Two muted updates in a row and then one unmuted update must bring the volume back to
            // 1, not to a level the repeated mute left behind.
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
            GameData.Highscore = 42;
            var ui = Ui;
            // The label gets its number before the switch, so the check below shows that the new
            // language's text is rebuilt around the same 42.
            ui.BestScore.SetParams(42);
            ui.ShowSettings();
            _game.Run("click LanguageButton", "click Russian");

            Assert.Equal("РЕКОРД: 42", ui.BestScore.GetComponent<Text>().text);
            // Assigning the same path again stands for a reload, and the Russian choice must still
            // be there after it.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assert.Equal(SystemLanguage.Russian, LocalizationText.Language.Value);
            // The label also follows a change made in code: French shows the English text here.
            // English is set back for the tests that come after.
            LocalizationText.Language.Value = SystemLanguage.French;
            Assert.Equal("BEST: 42", ui.BestScore.GetComponent<Text>().text);
            LocalizationText.Language.Value = SystemLanguage.English;
            _game.Run("click LanguageCloseButton", "click SettingsCloseButton");
        }

        [Fact]
        public void EscapeAsksToQuitAndYesEndsTheHost()
        {
            // The host takes one command per line. back opens the quit dialog, No closes it, a
            // second back opens it again and Yes quits, and each show prints a state that contains
            // "score:".
            var output = BootTests.RunHost(BootTests.NewDataFolder(), "back\nshow\nclick QuitNoButton\nshow\nback\nclick QuitYesButton\nshow\n");

            // Three parts means only two scores were printed, because the show after Yes never
            // printed its state; the last part holds the quit.
            var shows = output.Split("score:");
            Assert.Equal(3, shows.Length);
            Assert.Contains("[QuitDialog] buttons: QuitYesButton, QuitNoButton", shows[0]);
            Assert.DoesNotContain("QuitDialog", shows[1]);
            Assert.Contains("Application.Quit", shows[2]);
        }

        [Fact]
        public void ATapOnAnOpenDialogDoesNotReachTheGame()
        {
            // back opens the quit dialog, and a tap while it is open must not start the round;
            // once No closes it, the same tap does.
            _game.Run("back", "tap");
            Assert.False(GameController.isGameStarted);

            _game.Run("click QuitNoButton", "tap");
            Assert.True(GameController.isGameStarted);
        }

        [Fact]
        public void ReleaseNoticesShowOnceAfter50SessionsThenTheGroupEveryTwoDaysUntilFollowed()
        {
            var dataFolder = BootTests.NewDataFolder();
            Directory.CreateDirectory(dataFolder);
            // Prefs written from here go to the data folder's file, which the host launched on
            // that folder reads.
            PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            GameSettings.GameSessionsAmount = 50;
            // At 50 sessions no notice shows. At 51 the release notice shows once, the next launch
            // shows the group window, and the launch after that shows neither while the group
            // window's next time is still ahead.
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
            // Reassigning the path stands for a reload of what the host saved, before the session
            // count is changed for the next launch.
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            GameSettings.GameSessionsAmount = 51;

            Assert.Contains("[ReleaseNotificationWindow]", BootTests.RunHost(dataFolder, "show\n"));
            Assert.Contains("[ReleaseNotificationVkGroupWindow]", BootTests.RunHost(dataFolder, "show\n"));
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            // Moving the group window's next time a minute into the past makes it due at once. Its
            // follow button opens a link, and after that the window stays away even when it is due
            // again.
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddMinutes(-1));
            var output = BootTests.RunHost(dataFolder, "click ReleaseNotificationVkGroupWindowFollowUsButton\n");
            Assert.Contains("Application.OpenURL", output);
            PlayerPrefs.FilePath = PlayerPrefs.FilePath;
            Assets.Scripts.Services.PlayerPrefs.SetDateTime("ReleaseNotificationVkGroupNextDisplayTime", DateTime.Now.AddMinutes(-1));
            Assert.DoesNotContain("[Release", BootTests.RunHost(dataFolder, "show\n"));
        }
    }
}
