/*
 * Checks followers by driving the shared game and by switching the prefs file. The round tests
 * either rescue the falcon and pick it in the followers window, or force a saved elf into a round.
 * They then place a monster with StandingMonster and use KillerOf to see which follower's game
 * object killed it. The prefs tests point PlayerPrefs.FilePath at a side file, change saved,
 * available and selected followers, and switch back and forth to check what each file holds after
 * reloading. The timing test moves the intro and princess steal times and fakes time away with
 * Pause. Each test puts back the prefs path and follower state it changes.
 */
using System;
using System.Linq;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.UI.Followers;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    using static GameFixture;

    [Collection("Game")]
    public class FollowersTests
    {
        private readonly GameFixture _game;

        public FollowersTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void ARescuedFollowerIsChosenInTheWindowAndFightsInTheNextRound()
        {
            // The first block is a boss at phase 6, raising the phase to the falcon's: her rescue
            // block comes next. The way is cleared of monsters.
            var level = Game.LevelController;
            // Both boss prefabs are kept and swapped for an ordinary block, then put back after
            // the loop.
            LevelBlock boss = level.BossBlockPref, boss3 = level.BossBlock3Pref;
            level.BossBlockPref = level.BossBlock3Pref = level.LevelBlocksListPrefs[1];
            Game.Phase = 6;
            level.IsBossTime = true;
            // At most 30 taps, 0.3 s apart, until the falcon counts as saved; every Monster in the
            // scene is destroyed after each tap.
            for (var i = 0; i < 30 && !Followers.GetWasFollowerSaved(FollowerType.Falcon); i++)
            {
                _game.Run("tap", "wait 0.3");
                foreach (var spawned in Object.FindObjectsOfType<Monster>())
                {
                    Object.Destroy(spawned.gameObject);
                }
            }
            // Restored before the asserts, so a failed assert still leaves the level's boss blocks
            // as they were.
            level.BossBlockPref = boss;
            level.BossBlock3Pref = boss3;
            Assert.True(Followers.GetIsFollowerAvailable(FollowerType.Falcon));
            _game.Run("wait 4");
            // Four seconds later the round must still be running.
            Assert.True(GameController.isGameStarted);

            // The next prisoner's intro, due at once, is taken as seen; the button needs 5 sessions.
            PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());
            // The session count is 5 only for this return to the start menu and is put back right
            // after.
            var sessions = GameSettings.GameSessionsAmount;
            GameSettings.GameSessionsAmount = 5;
            _game.ToStartMenu();
            GameSettings.GameSessionsAmount = sessions;
            // Choosing the falcon in the window must select it and put FalconIcon on the button's
            // icon image.
            _game.Run("click FollowerButton", "click FalconItem", "click FollowersWindowCloseButton", "wait 0.5");
            Assert.Equal(FollowerType.Falcon, Followers.SelectedFollowerType.Value);
            Assert.Equal("FalconIcon", Object.FindObjectOfType<FollowerButton>().GetComponentsInChildren<Image>().First(i => i.name == "icon").sprite.name);

            // The falcon charges at the round's first dash through a monster ahead, silent with the
            // sounds off.
            var falcon = Object.FindObjectsOfType<Falcon>().Single();
            // The monster stands 7 units ahead of the falcon. KillerOf runs the given steps, and
            // its result is compared with the falcon's game object.
            var monster = StandingMonster(falcon.transform.position + new Vector3(7, 0));
            Settings.IsSoundsTurnedOff = true;
            var killer = KillerOf(monster, () =>
            {
                _game.Run("tap");
                // The falcon must be enabled right after the tap that starts the round.
                Assert.True(falcon.enabled);
                _game.Run("wait 0.5");
            });
            Settings.IsSoundsTurnedOff = false;
            // With sounds off, its AudioSource must have played nothing.
            Assert.Equal(0, falcon.GetComponent<AudioSource>().PlayCount);
            // Follower state is reset before the last assert, so a failure does not carry it into
            // other tests.
            Followers.SetWasFollowerSaved(FollowerType.Falcon, false);
            Followers.SelectedFollowerType.Value = null;
            Assert.Same(falcon.gameObject, killer);
        }

        [Fact]
        public void AnElfFallenBehindComesBackByTheHeroAndShootsOn()
        {
            // The elf is marked saved and selected before the menu, so it joins the next round.
            Followers.SetWasFollowerSaved(FollowerType.Elf, true);
            Followers.SelectedFollowerType.Value = FollowerType.Elf;
            _game.ToStartMenu();
            _game.Run("tap", "wait 1");
            var elf = Object.FindObjectsOfType<Elf>().Single();
            var hero = GameController.PlayerCharacter;
            // As down a gap: far under the hero, it is put back over him.
            elf.transform.position += new Vector3(0, -15);
            _game.Run("wait 0.1");
            // 0.1 s later it must be back within 2 units below to 3 units above the hero.
            Assert.InRange(elf.transform.position.y, hero.transform.position.y - 2, hero.transform.position.y + 3);

            // Its next arrow kills a monster in its flight.
            ElfArrow arrow = null;
            // Up to three tries, each a 0.3 s wait and a tap, to find an arrow in flight.
            for (var i = 0; i < 3 && arrow == null; i++)
            {
                _game.Run("wait 0.3", "tap");
                arrow = Object.FindObjectOfType<ElfArrow>();
            }
            // The monster stands 1.5 units ahead of the arrow.
            var killer = KillerOf(StandingMonster(arrow.transform.position + new Vector3(1.5f, 0)), () => _game.Run("wait 0.3"));
            Followers.SetWasFollowerSaved(FollowerType.Elf, false);
            Followers.SelectedFollowerType.Value = null;
            Assert.Same(elf.gameObject, killer);
        }

        [Fact]
        public void SavedAvailableAndSelectedFollowersAreKeptAcrossAReload()
        {
            var prefsFile = PlayerPrefs.FilePath;
            // A side file holds this test's saves; the main path is kept so the test can switch
            // back.
            PlayerPrefs.FilePath = prefsFile + ".followers";
            // Saving with the princess's phase, looked up in FollowersData, makes her available
            // after the reload below.
            FollowersManager.Instance.Saving(FollowersData.GetElement(e => e.Key == FollowerType.Princess).Value.Phase);
            Followers.SetWasFollowerSaved(FollowerType.Fay, true);
            Followers.SelectedFollowerType.Value = FollowerType.Fay;
            PlayerPrefs.FilePath = prefsFile;
            // Back on the main file, the fay saved in the side file is not available.
            Assert.False(Followers.GetIsFollowerAvailable(FollowerType.Fay));

            // Switching to the side file again reloads it: princess and fay are available, falcon
            // is not, and fay is still selected.
            PlayerPrefs.FilePath = prefsFile + ".followers";
            Assert.True(Followers.GetIsFollowerAvailable(FollowerType.Princess));
            Assert.True(Followers.GetIsFollowerAvailable(FollowerType.Fay));
            Assert.False(Followers.GetIsFollowerAvailable(FollowerType.Falcon));
            Assert.Equal(FollowerType.Fay, Followers.SelectedFollowerType.Value);
            // A princess without her steal time was saved but is stolen.
            Followers.RemovePrincessStealTime();
            Assert.True(Followers.GetWasFollowerSaved(FollowerType.Princess));
            Assert.False(Followers.GetIsFollowerAvailable(FollowerType.Princess));
            PlayerPrefs.FilePath = prefsFile;
        }

        [Fact]
        public void TheIntroIsDueTillAllAreSavedAndAnOverduePrincessIsStolenAfterAnHourAway()
        {
            var manager = FollowersManager.Instance;
            var prefsFile = PlayerPrefs.FilePath;
            // On a side file with no intro time set, the intro is due.
            PlayerPrefs.FilePath = prefsFile + ".timing";
            Assert.True(manager.CheckFollowers());
            // An intro time an hour ahead makes it not due; an hour past makes it due again.
            PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddHours(1).ToString());
            Assert.False(manager.CheckFollowers());
            PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddHours(-1).ToString());
            Assert.True(manager.CheckFollowers());
            // Once every follower type is saved, the intro is no longer due. Checking also moves
            // the princess's steal time, a minute past, to about PrincessStealTimeout seconds
            // ahead, allowing 60 s.
            foreach (FollowerType type in Enum.GetValues(typeof(FollowerType)))
            {
                Followers.SetWasFollowerSaved(type, true);
            }
            Followers.PrincessNextStealTime = DateTime.Now.AddMinutes(-1);
            Assert.False(manager.CheckFollowers());
            Assert.True(Followers.PrincessNextStealTime > DateTime.Now.AddSeconds(manager.PrincessStealTimeout - 60));

            // After a pause of 30 min nothing changes; after 2 h a steal time ahead moves on, a passed
            // one steals her and the intro replays.
            Followers.PrincessNextStealTime = DateTime.Now.AddMinutes(-1);
            Pause(TimeSpan.FromMinutes(30));
            // After 30 min away she stays available.
            Assert.True(Followers.GetIsFollowerAvailable(FollowerType.Princess));
            Followers.PrincessNextStealTime = DateTime.Now.AddMinutes(10);
            // After 2 h away with the steal time 10 min ahead, it moves on to about
            // PrincessStealTimeout seconds from now.
            Pause(TimeSpan.FromHours(2));
            Assert.True(Followers.PrincessNextStealTime > DateTime.Now.AddSeconds(Game.PrincessStealTimeout - 60));
            Followers.PrincessNextStealTime = DateTime.Now.AddMinutes(-1);
            Pause(TimeSpan.FromHours(2));
            // After 2 h away with the steal time passed, she is stolen and the intro is due to
            // play again.
            Assert.False(Followers.GetIsFollowerAvailable(FollowerType.Princess));
            Assert.False(Game.IsIntroPlayed);
            // Reset the intro flag and the prefs path.
            Game.IsIntroPlayed = true;
            PlayerPrefs.FilePath = prefsFile;
        }

        /// <summary>
        /// Pauses the player loop and sets the private _pauseTimer as if the pause began the given
        /// time ago. It then resumes, so the resume handling sees that whole time away.
        /// </summary>
        private static void Pause(TimeSpan away)
        {
            PlayerLoop.Pause(true);
            SceneKit.Set(Game, "_pauseTimer", DateTime.Now - away);
            PlayerLoop.Pause(false);
        }
    }
}
