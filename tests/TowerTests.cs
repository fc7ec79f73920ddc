/*
 * Checks the hero tower in three ways. One test buys an upgrade in a separate host process and
 * reads that host's saved prefs back in-process. Another stands the hero on the built tower's peak
 * and spends a scroll on its spell. The last drives the upgrade's price, its level cap and spell
 * availability directly on the shared game. Tests that raise the tower level or change the stars
 * set them back, so the next test in the collection starts from level 0.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts.Player.Spells;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    using static GameFixture;

    /// <summary>
    /// The hero tower: its upgrade for stars, the hero on its peak, and the spells it opens.
    /// </summary>
    [Collection("Game")]
    public class TowerTests
    {
        private readonly GameFixture _game;

        public TowerTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        [Fact]
        public void AnUpgradePaysTheStarsShowsTheSpellAndIsKeptAfterAReload()
        {
            var dataFolder = BootTests.NewDataFolder();
            var prefsFile = PlayerPrefs.FilePath;
            PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            // These prefs make the host boot to the start menu with none of the other windows due:
            // the sessions, an opened gift chest, and the offer and intro pushed a day ahead.
            GameSettings.GameSessionsAmount = 6;
            GameData.Resources.Stars.Value = 30;
            GameData.IsTowerGiftChestOpened = true;
            GameData.PremiumPacks.NextTempOfferShowTime = DateTime.Now.AddDays(1);
            Assets.Scripts.Services.PlayerPrefs.SetString("NextIntroTime", DateTime.Now.AddDays(1).ToString());

            // 30 stars buy the first level, whose spell window is then closed. A second click is
            // refused with "Not enough stars", so the first level cost 10, leaving 20, and the
            // second costs more than 20.
            var output = BootTests.RunHost(dataFolder, "wait 1\nclick UpgradeTowerButton\nshow\nclick TowerSpellInformationWindowCloseButton\nclick UpgradeTowerButton\nshow\nquit\n");

            // Pointing at the data folder's file again reads back what the host saved.
            PlayerPrefs.FilePath = Path.Combine(dataFolder, "PlayerPrefs.txt");
            Assert.Contains("SpellName: Breakthrough", output);
            Assert.Contains("Not enough stars", output);
            Assert.Equal(1, GameData.Tower.CurrentLevel.Value);
            Assert.Equal(20, GameData.Resources.Stars.Value);
            Assert.Equal(SpellType.Breakthrough, GameData.Tower.SelectedSpellType.Value);
            // The shared game's own prefs file is put back for the tests that follow.
            PlayerPrefs.FilePath = prefsFile;
        }

        [Fact]
        public void TheHeroStandsOnThePeakAndUsesAScrollPickedUpInARound()
        {
            GameData.Tower.CurrentLevel.Value = 1;
            Game.HeroTower.BuildTower();
            Game.SetHero();
            // Over 90 frames the hero settles onto the tower. The lowest y he reaches must match
            // the peak's connection to one decimal, so he neither sinks through it nor stops above
            // it.
            var lowest = float.MaxValue;
            for (var i = 0; i < 90; i++)
            {
                PlayerLoop.Step();
                lowest = Mathf.Min(lowest, GameController.PlayerCharacter.transform.position.y);
            }
            Assert.Equal(Game.HeroTower.TowerPeak.Connection.transform.position.y, lowest, 1);

            _game.Run("tap", "wait 1");
            var hero = GameController.PlayerCharacter;
            // A scroll placed 2 ahead of the hero is picked up by the tap's dash, which shows the
            // scroll interface and makes the scroll ready.
            Object.Instantiate(Game.LevelController.SpawnController.Scroll, hero.transform.position + Vector3.right * 2, Quaternion.identity);
            _game.Run("tap", "wait 0.3");
            var scroll = (Scroll)SceneKit.Get(hero, "_scroll");
            Assert.True(Game.UIController.ScrollInterface.gameObject.activeSelf);
            Assert.True(scroll.IsReady);

            var x = hero.transform.position.x;
            // Holding and then releasing spends the scroll. The tower goes back to level 0 before
            // the checks so the shared game is left as it was found.
            _game.Run("hold 0.8", "release", "wait 0.5");
            GameData.Tower.CurrentLevel.Value = 0;
            Game.HeroTower.BuildTower();
            Assert.False(scroll.IsReady);
            // The touch dashes about 3.6; the breakthrough then dashes at twice the speed.
            Assert.True(hero.transform.position.x - x > 8);
        }

        [Fact]
        public void TheUpgradeChargesEachLevelsPriceAndStopsAtMaxLevelAndSpellsOpenWithTheLevel()
        {
            var stars = GameData.Resources.Stars.Value;
            // This starts one level below the max. One star short leaves the level unchanged, and
            // the exact price reaches the max with 0 stars left. A third upgrade at the max
            // changes neither the level nor the stars.
            var last = GameData.Tower.MaxLevel - 1;
            GameData.Tower.CurrentLevel.Value = last;
            GameData.Resources.Stars.Value = GameData.Tower.GetLevelUpgradePrice(last) - 1;
            Game.HeroTower.Upgrade();
            Assert.Equal(last, GameData.Tower.CurrentLevel.Value);
            GameData.Resources.Stars.Value++;
            Game.HeroTower.Upgrade();
            Assert.Equal(0, GameData.Resources.Stars.Value);
            Game.HeroTower.Upgrade();
            Assert.Equal(GameData.Tower.MaxLevel, GameData.Tower.CurrentLevel.Value);
            // The built tower holds one piece per level.
            Assert.Equal(GameData.Tower.MaxLevel, Game.HeroTower.Tower.Count);
            Assert.Equal(0, GameData.Resources.Stars.Value);

            GameData.Tower.CurrentLevel.Value = 1;
            // At level 1 only the breakthrough is open, so ten random picks all give it; at level
            // 0 none is open and the pick is null.
            Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(SpellType.Breakthrough, GameData.Tower.GetRandomAvailableSpellData().Key));
            GameData.Tower.CurrentLevel.Value = 0;
            Assert.Null(GameData.Tower.GetRandomAvailableSpellData());
            Game.HeroTower.BuildTower();
            GameData.Resources.Stars.Value = stars;
            // The refused upgrade left the not-enough window open. It is closed here, together
            // with the upgrade notice, to restore the start menu.
            Game.UIController.TowerPowerUpgradeNotification.Hide(true);
            _game.Run("click NotEnoughCrownsCloseButton");
        }
    }
}
