/*
 * Checks world events on the shared game: the boss block at a phase border, the portal to the
 * volcano and back, a kamikaze's blast, monster speech, blood by hero kind, and the shield and
 * helmet on special monsters. NextBlock moves the hero past the current block's checkpoint and
 * steps one frame so the level puts the next block in place. It then sets the hero at that block's
 * start, and the portal and kamikaze tests build on it. The constructor saves the daily quest
 * progress and Dispose writes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Weapons;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    [Collection("Game")]
    public class WorldsTests : IDisposable
    {
        private readonly GameFixture _game;
        private readonly int[] _questsProgress;

        public WorldsTests(GameFixture game)
        {
            _game = game;
            _game.ToStartMenu();
            // This is saved after the return to the start menu, so these are the values the next
            // tests should see.
            _questsProgress = DailyQuestsManager.DailyQuestsModels.Select(m => m.Progress).ToArray();
        }

        // The kills and the volcano count in the daily quests: a complete one would show at the
        // start menu of the next tests.
        public void Dispose()
        {
            // Progress is written back by position, in the order it was read.
            var i = 0;
            foreach (var model in DailyQuestsManager.DailyQuestsModels)
            {
                model.Progress = _questsProgress[i++];
            }
        }

        private static LevelController Level => GameController.Instance.LevelController;

        private static CharacterController Hero => GameController.PlayerCharacter;

        [Fact]
        public void ABossBlockComesAtItsBorderAndTheBossLandsOnItsTrap()
        {
            _game.Run("tap", "wait 1");
            // Phase 2 has its next border at 150, and 151 points cross it. One frame takes the
            // phase to 3 and makes the next block the boss block.
            SceneKit.Set(GameController.Instance, "Phase", 2, "_nextBorder", 150);
            GameController.Points = 151;
            PlayerLoop.Step();
            var block = NextBlock();
            Assert.Same(Level.BossBlock, block);
            Assert.Equal(3, GameController.Instance.Phase);

            // The boss comes down when the hero is 10 from it.
            Hero.transform.position += new Vector3(3.5f, 0, 0);
            // After 3 s the boss has landed: the trap's collider is off and a boss stands within 2
            // of the trap's height.
            _game.Run("wait 3");
            var trap = block.GetComponentsInChildren<HeroTrapScript>()[0];
            Assert.False(trap.GetComponent<BoxCollider2D>().enabled);
            Assert.Contains(SpawnController.AllMonsters, m => m != null && m.IsBoss && Mathf.Abs(m.transform.position.y - trap.transform.position.y) < 2);
        }

        [Fact]
        public void ThePortalTakesTheHeroToTheVolcanoAndItsExitBringsHimBack()
        {
            var completed = new List<WorldName>();
            // The handler records each completed world, so only the volcano may be listed after
            // the return.
            Action<WorldName> complete = completed.Add;
            LevelController.WorldComplete += complete;
            _game.Run("tap", "wait 1");
            // With these settings the next block holds a portal.
            Level.IsUnlockableTime = true;
            Level.NewTowerLevel = 3;
            EnterPortal(NextBlock());
            Assert.Equal("volcano", GameController.Instance.CurWorld);
            Assert.Equal(GameController.VolcanoColorStatic, Hero.GetComponent<SpriteRenderer>().color);

            // Two more blocks pass in the volcano, and the third holds its exit. Afterwards the
            // current block is the unlockable block at index 5.
            NextBlock();
            NextBlock();
            EnterPortal(NextBlock());
            LevelController.WorldComplete -= complete;
            Assert.Equal(new[] { WorldName.Volcano }, completed);
            Assert.Equal("summerland", GameController.Instance.CurWorld);
            Assert.Same(Level.UnlockableBlocksInst[5], Level.CurrentBlock);
        }

        [Fact]
        public void AKamikazeBlowsUpWithTheHeroNearIt()
        {
            var deaths = new List<DeathType>();
            Action<Monster, GameObject, DeathType> died = (m, k, d) => deaths.Add(d);
            Monster.Died += died;
            _game.Run("tap", "wait 1");
            Level.IsUnlockableTime = true;
            // Tower level 1 gives the kamikaze's block, and moving the hero 9 ahead brings him up
            // to it.
            Level.NewTowerLevel = 1;
            NextBlock();
            Hero.transform.position += new Vector3(9, 0, 0);
            // The hero's death slows the time down.
            _game.Run("wait 4");
            Monster.Died -= died;
            Assert.True(Hero.IsDead);
            Assert.Contains(DeathType.TnT, deaths);
        }

        [Fact]
        public void ALastCryWaitsOnlyForItsOwnCooldownAndFollowsTheDyingMonstersMouth()
        {
            var speech = Object.FindObjectOfType<SpeechControllerScript>();
            Assert.Equal(speech.OrkLastCries, SpeechControllerScript.OrkLastCriesStatic);
            // With both timers at zero, a taunt and a last cry both come at once. A second last
            // cry straight after is refused, so the taunt's timer does not block the cry; only the
            // cry's own timer does.
            SceneKit.Set(speech, "_tauntTimer", 0f, "_lastCryTimer", 0f);
            Assert.NotNull(SpeechControllerScript.MonsterTaunt());
            Assert.NotNull(SpeechControllerScript.MonsterLastCry());
            Assert.Null(SpeechControllerScript.MonsterLastCry());
            // The 10.1 s wait lets the cry's cooldown run out before the orc's tries.
            _game.Run("wait 10.1");

            // One death in ten cries out.
            var orc = Spawn(Level.SpawnController.Monsters[0]);
            DialogScript bubble = null;
            // There are up to 300 tries, and the bubble must hang from that orc's mouth.
            for (var i = 0; i < 300 && bubble == null; i++)
            {
                orc.SendMessage("LastCry");
                bubble = SceneKit.Get(orc, "NewDialog") as DialogScript;
            }
            Assert.Same(orc.Mouth.transform, bubble.Prnt);
        }

        [Theory]
        [InlineData(false, "Knight", typeof(BloodBlockPull))]
        [InlineData(false, "Red Dragon", typeof(AshesPull))]
        [InlineData(true, "Knight", typeof(BloodBlockPull))]
        public void AKillThrowsTheHerosKindOfBloodUnlessBloodIsOff(bool noBlood, string hero, Type pool)
        {
            // The hero's name picks the pool: a knight's kill fills the blood pool, a red dragon's
            // kill fills the ashes pool, and with blood off the pool stays empty. The name and the
            // flag go back before the check.
            var name = Hero.Name;
            Hero.Name = hero;
            GameController.IsNoBlood = noBlood;
            _game.Run("wait 1.1");
            Spawn(Level.SpawnController.Monsters[0]).Death(Hero.gameObject, true);
            Hero.Name = name;
            GameController.IsNoBlood = false;
            Assert.Equal(!noBlood, ((Component)Object.FindObjectOfType(pool)).GetComponentsInChildren<BloodScript>().Length > 0);
        }

        [Fact]
        public void AShieldStopsAllButBombsAndAHelmetComesOffAtTheLastHitPoint()
        {
            // The special monster of unlockable block 7 gets a shield. A flail hit leaves it at 1
            // hit point, and a bomb hit kills it.
            var shielded = Spawn(Special(7));
            shielded.ShieldOn = true;
            shielded.ReceiveDamage(Hero.gameObject, WeaponType.Flail, 1);
            Assert.Equal(1, shielded.HitPoints);
            shielded.ReceiveDamage(Hero.gameObject, WeaponType.Bomb, 1);
            Assert.True(shielded.IsDead);

            var helmeted = Spawn(Special(5));
            var helm = helmeted.Helm;
            // One flail hit takes the helmet off the special monster of block 5: the monster no
            // longer holds it, and the helmet has no parent.
            helmeted.ReceiveDamage(Hero.gameObject, WeaponType.Flail, 1);
            Assert.Null(helmeted.Helm);
            Assert.Null(helm.transform.parent);
        }

        // The hero crosses the current block's checkpoint, the next block is put in place, and
        // the hero goes to its start.
        private static LevelBlock NextBlock()
        {
            // Start and distance are pushed far out for the frame the hero sits past the
            // checkpoint. They are then set from his place at the next block's start, so his
            // distance counts from there.
            Hero.StartX = -1e6f;
            Hero.Dist = 1e6f;
            Hero.transform.position = Level.CurrentBlock.CheckPoint.transform.position + new Vector3(1, 1, 0);
            PlayerLoop.Step();
            Hero.transform.position = Level.CurrentBlock.transform.position + new Vector3(1, 1, 0);
            Hero.StartX = Hero.transform.position.x;
            Hero.Dist = 0;
            return Level.CurrentBlock;
        }

        private void EnterPortal(LevelBlock block)
        {
            // 2 s in the portal, 1.25 s to the teleport, 0.75 s before the hero shows again.
            Hero.transform.position = block.GetComponentsInChildren<PortalScript>()[0].transform.position + new Vector3(0, 1, 0);
            // 4.5 s covers those 4 s with half a second to spare.
            _game.Run("wait 4.5");
        }

        private static GameObject Special(int unlockableBlock)
        {
            return Level.UnlockableBlocks[unlockableBlock].GetComponentsInChildren<UnlockableSpawn>(true)[0].SpawnRef;
        }

        // A monster far ahead of the hero, started.
        private static Monster Spawn(GameObject prefab)
        {
            // 50 ahead and 5 up keeps the monster away from the hero, and one frame runs its
            // start.
            var monster = Object.Instantiate(prefab, Hero.transform.position + new Vector3(50, 5, 0), Quaternion.identity).GetComponent<Monster>();
            PlayerLoop.Step();
            return monster;
        }
    }
}
