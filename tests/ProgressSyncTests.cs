/*
 * Progress sync and highscore tests run against a game server process started by
 * GameServerFixture, each as a new player whose fresh GUID is passed in GAME_USER_ID. The
 * constructor points the client's private _serverUrl at that server and builds a
 * ProgressSavingManager; Dispose restores the URL, the variable, the sync account fields and the
 * scores. Sync calls TryToSyncProgress and steps the player loop until a result arrives or a
 * conflict or mismatch dialog opens, and Until bounds every wait in wall-clock seconds. The
 * timeout test swaps in a bare TcpListener and answers requests by hand through Answer, so it
 * controls when a reply arrives.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.Services.ProgressSavingSystem;
using Assets.Scripts.Services.ServerAPI;
using Host;
using ServerSharedCode.ProgressSaving;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Screens = Assets.Scripts.UI.ProgressSavingSystem.ProgressSavingSystemController;

namespace Game.Tests
{
    /// <summary>
    /// Progress sync and highscores with the server stand-in, as a new player.
    /// </summary>
    [Collection("Game")]
    public class ProgressSyncTests : IDisposable, IClassFixture<GameServerFixture>
    {
        private readonly GameFixture _game;
        /// <summary>
        /// The URL in use before the test is read by reflection, so Dispose can put it back.
        /// </summary>
        private readonly string _serverUrl = (string)SceneKit.Get(Client.Instance, "_serverUrl");
        private readonly ProgressSavingManager _manager;
        /// <summary>
        /// A new id for each test keeps the progress and highscore the server stores from carrying
        /// over between tests.
        /// </summary>
        private readonly string _user = Guid.NewGuid().ToString();
        /// <summary>
        /// Set by the sync callback; null means no result yet, which Sync also returns while a
        /// dialog waits for a choice.
        /// </summary>
        private bool? _result;

        public ProgressSyncTests(GameFixture game, GameServerFixture server)
        {
            _game = game;
            SceneKit.Set(Client.Instance, "_serverUrl", server.Url);
            _game.ToStartMenu();
            // Every player past the tutorial has opened the tower's gift chest.
            GameData.IsTowerGiftChestOpened = true;
            Environment.SetEnvironmentVariable("GAME_USER_ID", _user);
            _manager = new ProgressSavingManager(5);
        }

        public void Dispose()
        {
            _manager.Dispose();
            SceneKit.Set(Client.Instance, "_serverUrl", _serverUrl);
            Environment.SetEnvironmentVariable("GAME_USER_ID", null);
            ProgressSynchronization.GameProgressIsSyncActivated = false;
            ProgressSynchronization.GameProgressSyncAccountId = ProgressSynchronization.GameProgressSyncAccountName = string.Empty;
            GameData.Highscore = GameController.Points = 0;
        }

        [Fact]
        public void AProgressSavedByOneRunIsLoadedIntoAFreshDeviceAndApplied()
        {
            // The first host run starts from an earlier player with a Highscore of 42 added and
            // waits five seconds, which leaves that progress on the server. The second starts from
            // the earlier player without it, so the cloud copy conflicts with the local one;
            // choosing the cloud side must bring back best 42.
            BootTests.RunHost(BootTests.EarlierPlayer(60, "i\tHighscore\t42\n"), "click ReleaseNotificationWindowToggle\nwait 5\nquit\n");

            var output = BootTests.RunHost(BootTests.EarlierPlayer(60), "click ReleaseNotificationWindowToggle\nwait 5\nclick ConflictCloudButton\nwait 1\nshow\nquit\n");

            Assert.Contains("Conflict: Highscore", output);
            Assert.Contains("best: 42", output);
        }

        [Fact]
        public void ANewBestReachesTheServerAndTheServersBestComesBack()
        {
            // The server is given a best of 30 directly; the loop is stepped until the local
            // highscore reads 30, so the value reaches the game.
            Client.Instance.SetHighscore(_user, 30);
            Until(() => GameData.Highscore == 30, 20);
            // On a device that has not kept it, a lower new best brings back the server's.
            GameData.Highscore = 0;
            GameController.Points = 10;
            // ScoreApply with 10 points sends a local best below the server's; the reply must
            // raise it back to 30 and update the BEST label.
            GameController.Instance.ScoreApply();
            Until(() => GameData.Highscore == 30, 20);

            Assert.Equal(30, GameData.Highscore);
            Assert.Equal("BEST: 30", GameController.Instance.UIController.BestScore.GetComponent<Text>().text);
        }

        [Fact]
        public void TheFirstSyncSavesThenACloudCopyAheadOrOfAnotherAccountAsks()
        {
            GameData.Highscore = 20;
            // With no cloud copy yet, the first sync succeeds by saving the local progress.
            Assert.True(Sync());

            // A higher tower level counts only in a copy of revision 3 on.
            var cloud = GameProgress.Local;
            cloud.TowerLevel = 4;
            cloud.Revision = 2;
            // At revision 2, tower level 4 still syncs without asking. At revision 3 the same copy
            // opens the conflict dialog, so Sync returns null; cancelling then reports false.
            Save(cloud);
            Assert.True(Sync());
            cloud.Revision = 3;
            Save(cloud);
            Assert.Null(Sync());
            _game.Run("click ConflictCancelButton");
            Assert.Equal(false, _result);

            // A different sync account id makes the next sync open the accounts mismatch dialog
            // instead.
            ProgressSynchronization.GameProgressSyncAccountId = "another";
            Assert.Null(Sync());
            Assert.True(Shown(Screens.AccountsMismatchDialog));
            // Cancelling leaves no dialog open for the tests that follow.
            _game.Run("click AccountsMismatchCancelButton");
        }

        [Fact]
        public void WithNoAnswerTheSyncTimesOutSaysSoAndALateAnswerIsDropped()
        {
            // Port 0 lets the system pick a free port. The listener accepts connections but
            // replies only when a callback calls Answer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            SceneKit.Set(Client.Instance, "_serverUrl", "http://" + listener.LocalEndpoint);
            // The manager's private timeout is cut to half a second, so the unanswered load fails
            // quickly.
            SceneKit.Set(_manager, "_timeout", 0.5f);
            // A reply body carrying a progress at revision 3 with a highscore of 1000,
            // base64-encoded in the gameProgress field.
            var cloud = "{\"gameProgress\":\"" + Convert.ToBase64String(new GameProgress { Revision = 3, Highscore = 1000 }.ToByteArray()) + "\"}";
            var load = listener.AcceptSocketAsync();
            // The unanswered load must time out with false, hide the waiting screen and show the
            // failure window.
            Assert.Equal(false, Sync(true));
            Assert.False(Screens.WaitingScreen.activeSelf);
            Assert.True(Shown(Screens.SyncronizationFailedWindow));
            _game.Run("click SyncronizationFailedWindowCloseButton");
            // The held load is answered only after the timeout; a second of stepping must not open
            // the conflict dialog, so the late reply is dropped.
            load.ContinueWith(accepted => Answer(accepted.Result, cloud));
            Until(() => Shown(Screens.ConflictDialog), 1);
            Assert.False(Shown(Screens.ConflictDialog));

            // Nor is the chosen progress's save answered.
            listener.AcceptSocketAsync().ContinueWith(accepted => Answer(accepted.Result, cloud));
            // This load is answered at once, so the conflict dialog opens and Sync returns null.
            Assert.Null(Sync(true));
            // The save that follows choosing local progress is accepted but never answered. The
            // result must still come back false after the timeout, with the waiting screen shown
            // and then hidden again.
            var save = listener.AcceptSocketAsync();
            _game.Run("click ConflictLocalButton");
            Assert.True(Screens.WaitingScreen.activeSelf);
            Until(() => _result.HasValue, 20);
            // The held socket is closed once accepted and the listener stopped, so no connection
            // outlives the test.
            save.ContinueWith(accepted => accepted.Result.Dispose());
            listener.Stop();
            Assert.Equal(false, _result);
            Assert.False(Screens.WaitingScreen.activeSelf);
        }

        private bool? Sync(bool showLoadingScreen = false)
        {
            _result = null;
            _manager.TryToSyncProgress(showLoadingScreen, true, result => _result = result);
            // Returns as soon as a dialog opens, because the callback then waits on a choice that
            // only a click can make.
            Until(() => _result.HasValue || Shown(Screens.ConflictDialog) || Shown(Screens.AccountsMismatchDialog), 20);
            return _result;
        }

        private static bool Shown(Component window)
        {
            return window.gameObject.activeSelf;
        }

        private void Save(GameProgress progress)
        {
            SetGameProgressResponseModel response = null;
            Client.Instance.SaveGameProgress(_user, progress, r => response = r);
            Until(() => response != null, 20);
        }

        private static void Answer(Socket socket, string json)
        {
            socket.Receive(new byte[4096]);
            // The request is read once, up to 4096 bytes, before a minimal 200 reply is sent.
            // Content-Length uses the string length, which equals the byte count because ASCII
            // encodes each character as one byte.
            socket.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nConnection: close\r\nContent-Length: " + json.Length + "\r\n\r\n" + json));
            socket.Dispose();
        }

        private static void Until(Func<bool> done, float seconds)
        {
            var watch = Stopwatch.StartNew();
            // Each pass runs one player loop frame so game callbacks fire. The loop stops on
            // success or after the given seconds without failing, leaving the verdict to the
            // caller's asserts.
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                PlayerLoop.Step();
            }
        }
    }

    /// <summary>
    /// The server's stand-in, started on a free port that GAME_SERVER_URL hands to the hosts the
    /// tests start.
    /// </summary>
    public class GameServerFixture : IDisposable
    {
        private readonly Process _server;

        public GameServerFixture()
        {
            // A listener on port 0 is started only to learn a free port and is stopped so the
            // server can bind that port. The URL is exported before the process starts, so hosts
            // launched by tests can find it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://" + listener.LocalEndpoint;
            listener.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Url);
            _server = Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(GameServer.Program).Assembly.Location + "\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            // Blocks until the server prints its listening line, so no test contacts it before it
            // accepts connections. If the output ends first, ReadLine returns null and this line
            // throws.
            while (!_server.StandardOutput.ReadLine().Contains("Now listening"))
            {
            }
        }

        public string Url { get; }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            _server.Kill();
            _server.Dispose();
        }
    }
}
