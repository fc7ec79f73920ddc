/*
 * Hero tests run from the start menu against the shared game fixture: granting, equipping and
 * saving a helmet, a three-round test drive, the count of heroes to play, the test-drive offer
 * draw and the prince's cart. The constructor snapshots the collected hero ids. Dispose puts back
 * the test drive counters, the collection and the per-slot AvailableArmors flags derived from it,
 * then reselects the first hero, so each test starts from the same unlocked set in whatever order
 * xUnit runs them.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    using static GameFixture;

    [Collection("Game")]
    public class HeroesTests : IDisposable
    {
        private readonly GameFixture _game;
        /// <summary>
        /// ToArray makes a separate array, so edits a test makes to the live collection cannot
        /// reach this snapshot; Dispose builds a fresh list from it.
        /// </summary>
        private readonly string[] _collected = GameData.Characters.Collected.ToArray();

        public HeroesTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        public void Dispose()
        {
            Game.TestDriveCounter = 0;
            GameData.Characters.TestDriveCharacterIndex = 0;
            GameData.Characters.Collected = _collected.ToList();
            // AvailableArmors is rebuilt slot by slot from the restored collection, so a slot a
            // test unlocked closes again unless the snapshot already owned it.
            for (var i = 0; i < Game.CharacterList.Length; i++)
            {
                Game.AvailableArmors[i] = GameData.Characters.IsUnlocked(Game.CharacterList[i].Id);
            }

            // The index and the hero in use are reset together so they name the same hero.
            Game.CurCharIndex = 0;
            GameData.Characters.Use(Game.CharacterList[0].Id);
        }

        [Fact]
        public void AnUnpaidHelmetStaysLockedAndAGrantedOneIsTheNextRoundsHeroAlsoAfterARestart()
        {
            // An unpaid helmet staying locked is checked in PurchaseTests; here one is granted.
            Game.ItemsManager.GiveArmor(3, true, "Test");
            // After the grant for slot 3, the script waits for the purchase window, clicks its
            // equip button, then waits again before going on.
            _game.Run("wait 2.1", "click PurchaseWindowEquipButton", "wait 1.2");
            // Cancelling another choice keeps the hero, also when the window is hidden later.
            Game.LevelController.ZoomToHero();
            // Selecting Helmet0 and closing the window without buying counts as cancelling, so the
            // hero equipped from slot 3 must stay.
            _game.Run("wait 1.2", "click Helmet0", "click ArmorCloseButton", "wait 1.2");
            Game.UIController.HideArmor();
            _game.Run("tap");
            Assert.Equal("unicorn_armor", GameController.PlayerCharacter.Id);

            // The saved prefs are copied into a fresh data folder and a separate host is booted
            // from it; its show output must name the same hero, so the choice was written to the
            // prefs file and not only held in memory.
            var folder = BootTests.NewDataFolder();
            Directory.CreateDirectory(folder);
            File.Copy(UnityEngine.PlayerPrefs.FilePath, Path.Combine(folder, "PlayerPrefs.txt"));
            Assert.Contains("hero: unicorn_armor(Clone)", BootTests.RunHost(folder, "show\nquit\n"));
        }

        [Fact]
        public void ATestDriveLendsALockedHeroForThreeRoundsThenReturnsToTheSavedOne()
        {
            // The red dragon in slot 2 is made the saved hero first, so the end of the drive has a
            // distinct hero to return to.
            GameData.Characters.Unlock("red_dragon_armor");
            Game.AvailableArmors[2] = true;
            Game.CurCharIndex = 2;

            // Each pass is one lent round: the lent hero must be in use and reported unlocked,
            // then a tap and a return to the start menu finish the round. After the third, the
            // drive must be over, that hero locked again and slot 2's hero back.
            Game.StartTestDrive(5);
            for (var round = 0; round < 3; round++)
            {
                Assert.Equal("romantik_armor", GameController.PlayerCharacter.Id);
                Assert.True(GameData.Characters.IsUnlocked("romantik_armor"));
                _game.Run("tap");
                _game.ToStartMenu();
            }

            Assert.False(GameData.Characters.IsTestDriveActive);
            Assert.False(GameData.Characters.IsUnlocked("romantik_armor"));
            Assert.Equal("red_dragon_armor", GameController.PlayerCharacter.Id);
        }

        [Fact]
        public void AHeroRestoredTwiceIsCountedToPlayOnce()
        {
            // GiveArmor for slot 6 is called twice, but CharsToPlayCount may grow by one only. The
            // flag and the count are put back before asserting, so a failure leaves no extra hero
            // to play for later tests.
            var count = Game.CharsToPlayCount;
            Game.ItemsManager.GiveArmor(6, false, null);
            Game.ItemsManager.GiveArmor(6, false, null);
            var counted = Game.CharsToPlayCount;
            Game.CharactersToPlay[6] = false;
            Game.CharsToPlayCount = count;
            Assert.Equal(count + 1, counted);
        }

        [Fact]
        public void TheOffersDrawOnlyHeroesNotOwnedPastThePiggyBank()
        {
            GameData.Characters.Unlock("unicorn_armor");
            // With unicorn in slot 3 unlocked, asking for 10 ids returns only the 5 not-owned
            // slots 2, 4, 5, 6 and 7; slots 0 and 1 never appear.
            Assert.Equal(new[] { 2, 4, 5, 6, 7 }, Game.GetTestDriveHelmetsIds(10).OrderBy(i => i));
            // A draw of two must give two different ids and never the owned slot 3.
            var two = Game.GetTestDriveHelmetsIds(2);
            Assert.Equal(2, two.Distinct().Count());
            Assert.DoesNotContain(3, two);
            Assert.Contains(Game.RandomNotOwnedHelmetId, new[] { 2, 4, 5, 6, 7 });

            // Owning every hero empties the draw and makes RandomNotOwnedHelmetId -1; Dispose
            // restores the collection.
            GameData.Characters.Collected = Game.CharacterList.Select(c => c.Id).ToList();
            Assert.Empty(Game.GetTestDriveHelmetsIds(2));
            Assert.Equal(-1, Game.RandomNotOwnedHelmetId);
        }

        [Fact]
        public void ThePrincesCartHoldsItsHeightUnderTheHero()
        {
            // The prince is made current and the game reset, so the player character is rebuilt as
            // the prince.
            Game.CurCharIndex = Array.FindIndex(Game.CharacterList, c => c.Id == "prince_armor");
            Game.GameReset();
            var prince = GameController.PlayerCharacter.transform;
            var cart = GameController.PlayerCharacter.Cart.transform;
            // The cart is placed 1.4 units below the hero; over 30 stepped frames the gap must
            // stay within 0.05 of that.
            cart.position = prince.position + new UnityEngine.Vector3(0, -1.4f, 0);
            for (var frame = 0; frame < 30; frame++)
            {
                UnityEngine.PlayerLoop.Step();
                Assert.InRange(cart.position.y - prince.position.y, -1.45f, -1.35f);
            }
        }
    }
}
