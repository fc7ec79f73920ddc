/*
 * Plays rounds on the shared game and checks the hero's weapons: chests that give or level up a
 * weapon, rockets and their explosions, knives per level, the palette's slots, and a palette
 * destroyed early. Helpers read named private fields through SceneKit.Get and the scene's objects
 * through PlayerLoop's non-public GameObjects method. They also run host commands into a string to
 * read the printed state. The fields keep the weapon flag and the daily quest progress from before
 * the test, and Dispose writes them back and returns to character 0.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.UI.Weapons;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// Chests and the hero's weapons in a round. The knight carries the flail, the knives and the
    /// bomb; the piggy bank the rockets.
    /// </summary>
    [Collection("Game")]
    public class WeaponsTests : IDisposable
    {
        private readonly GameFixture _game;
        /// <summary>
        /// Field initializers run before the constructor's return to the start menu, so these are
        /// the values from before this test.
        /// </summary>
        private readonly bool _hadWeapon = Settings.HadWeapon;
        private readonly int[] _questsProgress = DailyQuestsManager.DailyQuestsModels.Select(m => m.Progress).ToArray();

        public WeaponsTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
        }

        public void Dispose()
        {
            Settings.HadWeapon = _hadWeapon;
            // Zip pairs each model with the progress saved for it, in the order they were read.
            foreach (var (model, progress) in DailyQuestsManager.DailyQuestsModels.Zip(_questsProgress))
            {
                model.Progress = progress;
            }

            // The rockets test switches to character 1; going back to 0 gives the next test the
            // knight.
            GameController.Instance.CurCharIndex = 0;
        }

        private static CharacterController Hero
        {
            get { return GameController.PlayerCharacter; }
        }

        private static WeaponsController Weapons
        {
            get { return (WeaponsController)SceneKit.Get(Hero, "_weapons"); }
        }

        [Fact]
        public void AChestTheHeroDashesOpenGivesAWeaponThatTheNextChestOfItsKindLevelsUpAndItsSlotShows()
        {
            _game.Run("tap", "wait 1");
            var given = new List<WeaponType>();
            // The handler records each opened chest's weapon type, so the list holds the weapons
            // given, in order.
            Action<ChestScript, CharacterController, AcquirableObjectType> opened = (c, h, type) => given.Add(type.ToWeaponType());
            ChestScript.Opened += opened;
            // Of three weapons, one comes twice in four chests.
            while (given.Count == given.Distinct().Count() && given.Count < 4)
            {
                var chest = Object.Instantiate(GameController.Instance.LevelController.SpawnController.Chest,
                    Hero.transform.position + new Vector3(3, 0, 0), Quaternion.identity).GetComponent<ChestScript>();
                // The chest hangs still in the dash's way, so the hero's jumps do not pass it.
                chest.IsJumping = false;
                chest.GetComponent<Rigidbody2D>().gravityScale = 0;
                // Up to ten taps, 0.2 s apart, dash the hero into the chest.
                for (var dash = 0; dash < 10 && !chest.IsOpen; dash++)
                {
                    _game.Run("tap", "wait 0.2");
                }

                var weapon = Hero.GetActiveWeapon();
                Assert.True(chest.IsOpen);
                Assert.Equal(given.Last(), weapon.Type);
                // The level equals how many chests gave that weapon: Flail, Knives, Flail puts the
                // flail at level 2.
                Assert.Equal(given.Count(type => type == weapon.Type), (int)weapon.Level);
                Assert.Contains(weapon.Type + "Level: " + (int)weapon.Level, Show());
            }
            ChestScript.Opened -= opened;
            Assert.NotEqual(given.Count, given.Distinct().Count());
        }

        [Fact]
        public void RocketsInFlightNeverExceedTheLevelsNumberAndEachExplodesOnce()
        {
            // Character 1 carries the rockets, and returning to the start menu rebuilds the hero
            // as that character.
            GameController.Instance.CurCharIndex = 1;
            _game.ToStartMenu();
            _game.Run("tap", "wait 1");
            Take(WeaponType.Rockets, 2);
            // The rockets explode on a monster that outlives them, in view.
            var monster = Monster(1000);
            var rockets = new HashSet<RocketProjectile>();
            var explosions = new HashSet<Explosion>();
            // Each of 150 frames fires, steps the game and gathers every rocket and explosion
            // seen. The sets hold each object once, however many frames it lives.
            for (var frame = 0; frame < 150; frame++)
            {
                Hero.GetActiveWeapon().Use();
                PlayerLoop.Step();
                rockets.UnionWith(Live<RocketProjectile>());
                explosions.UnionWith(Live<Explosion>());
                Assert.InRange(Live<RocketProjectile>().Count(r => !(bool)SceneKit.Get(r, "_isDetonated")), 0, 2);
            }

            Object.Destroy(monster.gameObject);
            // More than two rockets over the run shows the cap limits rockets in flight, not
            // rockets in total. Each detonated rocket must match exactly one explosion.
            Assert.True(monster.HitPoints < 1000 && rockets.Count > 2);
            Assert.Equal(rockets.Count(r => (bool)SceneKit.Get(r, "_isDetonated")), explosions.Count);
        }

        [Fact]
        public void EachLevelUpToTheMaxThrowsItsOwnNumberOfKnives()
        {
            _game.Run("tap", "wait 1");
            var knives = Take(WeaponType.Knives, 0);
            for (var level = 1; level <= 3; level++)
            {
                // Each level-up is followed by one use, and the live knives grow by the level: 1,
                // then 2, then 3.
                Weapons.ImproveWeapon(WeaponType.Knives);
                var thrown = Live<ThrowingKnifeShellScript>().Count();
                knives.Use();
                Assert.Equal(thrown + level, Live<ThrowingKnifeShellScript>().Count());
            }

            // One more improvement reaches the max level.
            Weapons.ImproveWeapon(WeaponType.Knives);
            Assert.Equal(knives.MaxLevel, (int)knives.Level);
        }

        [Fact]
        public void APaletteSlotSwitchesToItsWeaponOnlyWhenItIsOwnedAndNotInHand()
        {
            // Dispose puts the weapon flag's old value back.
            Settings.HadWeapon = true;
            _game.Run("tap", "wait 0.5");
            Take(WeaponType.Flail, 1);
            Take(WeaponType.Knives, 1);
            // After the flail and then the knives are taken, the knives are in hand. The palette
            // shows the flail's slot open and lists the knives' slot and the unowned bomb's slot
            // as locked.
            Assert.Contains("[WeaponPalette] buttons: FlailSlot, KnivesSlot (locked), BombSlot (locked)", Show());

            Assert.Contains("BombSlot is not interactable", Show("click BombSlot"));
            Assert.Contains("KnivesSlot is not interactable", Show("click KnivesSlot"));
            Assert.Equal(WeaponType.Knives, Hero.GetActiveWeapon().Type);
            _game.Run("click FlailSlot");
            Assert.Equal(WeaponType.Flail, Hero.GetActiveWeapon().Type);
            // Only the flail's slot, owned and not in hand, is interactable.
            Assert.Equal(new[] { false, true, false }, MainOptim.Canvas.GetComponentsInChildren<WeaponSlot>().Select(s => s.GetComponent<Button>().interactable));
        }

        [Fact]
        public void APaletteDestroyedBeforeItHadSlotsLetsTheNextRoundStartAndEnd()
        {
            Settings.HadWeapon = true;
            // This palette is destroyed a tenth of a second after it is made, before it built any
            // slot. The next round must still start, end with the hero's drop and reach game over.
            Object.Destroy(new GameObject("WeaponPalette").AddComponent<WeaponPalette>().gameObject, 0.1f);
            _game.Run("wait 0.5", "tap", "wait 1");
            _game.DropTheHero();
            _game.Run("wait 2");
            Assert.True(GameController.Instance.isGameOver);
        }

        // A monster standing just ahead of the hero.
        private static Monster Monster(float hitPoints)
        {
            // The monster is placed 3 ahead of the hero and a quarter lower; one frame runs its
            // start after its hit points are set.
            var monster = GameFixture.StandingMonster(Hero.transform.position + new Vector3(3, -0.25f, 0));
            monster.HitPoints = hitPoints;
            PlayerLoop.Step();
            return monster;
        }

        private static Weapon Take(WeaponType type, int levels)
        {
            // The active weapon returned after the level-ups is the one taken here.
            Weapons.TakeWeapon(type);
            for (var i = 0; i < levels; i++)
            {
                Weapons.ImproveWeapon(type);
            }

            return Hero.GetActiveWeapon();
        }

        private static string Show(string command = "show")
        {
            var output = new StringWriter();
            // This runs one host command with its printing sent into a string, so tests can search
            // the text.
            new Commands(output).Execute(command);
            return output.ToString();
        }

        // The live objects of the scene that hold a T.
        private static IEnumerable<T> Live<T>() where T : Component
        {
            // ToList takes a snapshot, so counts taken before and after a use compare two moments
            // in time.
            var all = (IEnumerable<GameObject>)typeof(PlayerLoop).GetMethod("GameObjects", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            return all.Where(go => go.activeInHierarchy && go.GetComponent<T>()).Select(go => go.GetComponent<T>()).ToList();
        }
    }
}
