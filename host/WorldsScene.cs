using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Player.Weapons;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// What a longer round meets: the tower level's unlockable blocks with their special monsters
    /// and the portal to the volcano, the boss blocks, the volcano's blocks with their hazards, the
    /// effect pools and the trees. Positions are in a block's space (ground top at 0, 20 long).
    /// Layer 15 kills the hero and the monsters it touches; a blast on layer 27 kills the hero.
    /// </summary>
    public static class WorldsScene
    {
        private const int HazardLayer = 15, BlastLayer = 27;
        private const float Length = 20;

        public static void Build(Transform scene, Transform canvas, LevelController level, GameController game)
        {
            var orc = level.SpawnController.Monsters[0];
            // Unlockable block i (1..9) is the tower level's block; a new player gets 1 to 4,
            // each with the portal to the volcano. Block 5 is where the volcano's exit leads.
            var specials = new[] { Kamikaze(), Charger(), ChestKeeper(), WitchDoctor(orc), Helmeted(), Spiked(), Shielded(), orc, WitchDoctor(orc) };
            var unlockable = new LevelBlock[10];
            for (var i = 1; i < unlockable.Length; i++)
            {
                unlockable[i] = Spawner<UnlockableSpawn>(GameplayScene.Block("UnlockableBlock" + i, Length), specials[i - 1], 13, 0.8f);
                if (i <= 4)
                {
                    Portal(unlockable[i], 17, "volcano");
                }
            }
            // The mill's blade, over the orc of block 8, kills it at the top of its hop.
            Spawner<MillSpawnerScript>(unlockable[8], Windmill(), 13, 0);

            var boss = Enumerable.Range(1, 6).Select(BossBlock).ToArray();
            var volcano = new[] { VolcanoStart(), Boiler(GameplayScene.Block("VolcanoBlock1", Length)), Bubbles(GameplayScene.Block("VolcanoBlock2", Length)), GameplayScene.Block("VolcanoBlock3", Length, gap: 3) };
            var exit = GameplayScene.Block("VolcanoExitBlock", Length);
            Portal(exit, 3, "summerland");
            var windTrails = SceneKit.Node("WindTrails", level.transform);
            SceneKit.Set(level,
                "UnlockableBlocks", unlockable,
                "BossBlockPref", boss[0], "BossBlock2Pref", boss[1], "BossBlock3Pref", boss[2], "BossBlock4Pref", boss[3], "BossBlock5Pref", boss[4], "BossBlock6Pref", boss[5],
                "_volcanoBlocks_1", volcano,
                "_volcanoBlocksInsts", new LevelBlock[volcano.Length],
                "_volcanoExitBlockPref", exit,
                "_portalFromSummerlandPref", Portal(null, 0, "volcano"),
                "_portalFromVolcanoPref", Portal(null, 0, "summerland"),
                "_windTrails", windTrails,
                "_volcanoThirdPlan", new[] { SceneKit.Add<MountainScript>(SceneKit.Prefab("VolcanoRock"), "IsIsland", true, "SpeedCoef", 0.5f) });
            SceneKit.Set(level.CameraScript, "_portSizeVolcano", 10, "_landSizeVolcano", 7);
            SceneKit.Add<TeleportActivationBar>("TeleportActivationBar", canvas);

            // The hero's extra sprites take the world's light as the hero does.
            foreach (var hero in game.CharacterList)
            {
                SceneKit.Add<EffectController>(hero.gameObject, "_renderers", new[] { SceneKit.Node("Effect", hero.transform).AddComponent<SpriteRenderer>() });
            }

            Pool<AshesPull>(scene, "Ash", "Object", "_pullSize", 50);
            Pool<BubblesPull>(scene, "Bubble", "Object", "_pullSize", 50);
            Pool<RabbitPullScript>(scene, "Rabbit", "Object", "_pullSize", 8);

            // Each pair of phases has its kind of trees; the level's blocks hold two of them.
            var kinds = new[] { "tree", "birch", "spruce", "cypress" };
            SceneKit.Add<TreesController>("TreesController", scene,
                "_trees", Sprites("Tree"), "_birch", Sprites("Birch"), "_spruce", Sprites("Spruce"), "_cypress", Sprites("Cypress"),
                "_tempTrees", new List<Sprite>(), "_returnedTrees", new List<Sprite>(),
                "_phaseTree", Enumerable.Range(0, 10).Select(p => kinds[p / 2 % kinds.Length]).ToList());
            foreach (var block in level.LevelBlocksListPrefs.Where(b => b != null))
            {
                var holder = SceneKit.Node("Trees", block.transform);
                SceneKit.Add<TreeHolder>(holder, "Trees", new[] { 5f, 15f }.Select(x =>
                {
                    var tree = SceneKit.Node("Tree", holder.transform, x, 2);
                    tree.AddComponent<SpriteRenderer>();
                    return tree;
                }).ToList());
            }
        }

        // A spawner in the block that puts up its object when the block is shown; what it spawns
        // is its only reference, so the placeholders are not filled in.
        private static LevelBlock Spawner<T>(LevelBlock block, GameObject spawn, float x, float y, params object[] fields) where T : Component
        {
            var spawner = SceneKit.Node(typeof(T).Name, block.transform, x, y).AddComponent<T>();
            SceneKit.Set(spawner, "SpawnRef", spawn);
            SceneKit.Set(spawner, fields);
            return block;
        }

        // A portal the hero stands in for 2 s to go to the world; without a block, the effect
        // that shows where the hero comes out, with nothing to stand in.
        private static PortalScript Portal(LevelBlock block, float x, string world)
        {
            var node = block == null ? SceneKit.Prefab("ArrivalPortal") : SceneKit.Node("Portal", block.transform, x, 0);
            node.AddComponent<Animator>();
            node.AddComponent<AudioSource>();
            if (block != null)
            {
                GameplayScene.Trigger(node, 3, 10, 5);
            }
            return SceneKit.Add<PortalScript>(node, "LevelBlock", block, "_world", world, "_activationTimout", 2f, "_isFrom", block == null);
        }

        // The boss comes down when the hero is 10 away, onto two sheep and a fallen warrior.
        private static LevelBlock BossBlock(int number)
        {
            var block = GameplayScene.Block("BossBlock" + number, Length);
            var boss = GameplayScene.Monster("Boss" + number, 2 + number, 10);
            boss.GetComponent<Monster>().IsBoss = true;
            // Heavy: the push that brings it down does not take it through the ground.
            boss.GetComponent<Rigidbody2D>().mass = 10;
            Spawner<UnlockableSpawn>(block, boss, 14, 1.5f, "_isBossSpawn", true);
            var trap = SceneKit.Node("HeroTrap", block.transform, 14, 1.5f);
            trap.AddComponent<SpriteRenderer>();
            GameplayScene.Trigger(trap, 2, 3, 0);
            SceneKit.Add<HeroTrapScript>(trap,
                "_fallenWarriors", new[] { Body("FallenWarrior", block.transform, 13) },
                "_sheeps", new[] { 12.5f, 15.5f }.Select(x => SceneKit.Add<SheepScript>(Body("Sheep", block.transform, x))).ToArray());
            return block;
        }

        private static GameObject Body(string name, Transform parent, float x)
        {
            var node = SceneKit.Node(name, parent, x, 0.5f);
            node.AddComponent<Rigidbody2D>().isKinematic = true;
            return node;
        }

        // A trigger box in front of (left of) the monster, where the hero comes from.
        private static T Ahead<T>(GameObject monster, float reach, params object[] fields) where T : Component
        {
            var node = GameplayScene.Box(typeof(T).Name, monster.transform, GameplayScene.MonsterLayer, -reach, 0, -0.5f, 3).gameObject;
            node.GetComponent<BoxCollider2D>().isTrigger = true;
            return SceneKit.Add<T>(node, fields);
        }

        // Near the hero it starts its fuse; at the end of it the TNT blows up both.
        private static GameObject Kamikaze()
        {
            var monster = GameplayScene.Monster("Kamikaze", 1, 2);
            var blast = GameplayScene.Trigger(SceneKit.Prefab("Explosion"), 10, 6, 0);
            blast.layer = BlastLayer;
            var tnt = GameplayScene.Box("Tnt", monster.transform, GameplayScene.MonsterLayer, -0.3f, 0.3f, 0, 0.6f).gameObject;
            tnt.tag = "Tnt";
            tnt.GetComponent<BoxCollider2D>().isTrigger = true;
            SceneKit.Set(monster.GetComponent<Monster>(),
                "DetonateTimeout", 1f,
                "TnT", SceneKit.Add<TntScript>(tnt, "_explosionPrefab", SceneKit.Add<Explosion>(blast, "_damage", 10f, "_lifeTime", 0.5f)));
            Ahead<KamikazeTrigger>(monster, 4, "Kamikaze", monster.GetComponent<Monster>());
            return monster;
        }

        // Near the hero it charges at him.
        private static GameObject Charger()
        {
            var monster = GameplayScene.Monster("Charger", 1, 3);
            SceneKit.Set(monster.GetComponent<Monster>(), "CombatSpeed", new Vector2(-6, 0));
            Ahead<CombatTrigger>(monster, 6, "Monster", monster.GetComponent<Monster>());
            return monster;
        }

        // It waits without hopping and snaps its jaws shut when the hero comes near.
        private static GameObject ChestKeeper()
        {
            var monster = GameplayScene.Monster("ChestKeeper", 2, 8);
            var biter = SceneKit.Add<MonsterBiter>(monster);
            SceneKit.Set(monster.GetComponent<Monster>(), "_biterComponent", biter, "IsJumping", false);
            Ahead<ChestKeeperTrigger>(monster, 3, "_MonsterBiter", biter);
            return monster;
        }

        // Each time it lands it calls up an orc.
        private static GameObject WitchDoctor(GameObject orc)
        {
            var monster = GameplayScene.Monster("WitchDoctor", 2, 5);
            SceneKit.Set(monster.GetComponent<Monster>(), "_witchDoctor", SceneKit.Add<WitchDoctorComponent>(monster, "_summons", new[] { orc }));
            return monster;
        }

        // Its helmet is knocked off when one hit point is left.
        private static GameObject Helmeted()
        {
            var monster = GameplayScene.Monster("HelmetOrc", 2, 4);
            var helm = SceneKit.Node("Helm", monster.transform, 0, 1);
            helm.AddComponent<Rigidbody2D>().isKinematic = true;
            SceneKit.Set(monster.GetComponent<Monster>(), "Helm", SceneKit.Add<HelmScript>(helm));
            return monster;
        }

        // The spikes on its helmet kill a hero who dashes into them.
        private static GameObject Spiked()
        {
            var monster = GameplayScene.Monster("SpikedOrc", 1, 4);
            var spikes = GameplayScene.Box("HelmSpikes", monster.transform, GameplayScene.MonsterLayer, -0.6f, 0.6f, 0.5f, 1.2f);
            spikes.isTrigger = true;
            SceneKit.Add<HelmSpikes>(spikes.gameObject);
            return monster;
        }

        // Its shield is up, and blocks all but bombs, on the last jump of its series.
        private static GameObject Shielded()
        {
            var monster = GameplayScene.Monster("ShieldOrc", 1, 4);
            SceneKit.Set(monster.GetComponent<Monster>(),
                "Series", new[] { 500f, 650f, 800f },
                "NonShieldPhase", new[] { true, true, false },
                "Shield", SceneKit.Node("Shield", monster.transform, -0.6f, 0));
            return monster;
        }

        // Its blade, up high, kills whoever it touches: a monster or a hero at the top of a hop.
        private static GameObject Windmill()
        {
            var mill = SceneKit.Prefab("Windmill");
            var blade = GameplayScene.Box("Blade", mill.transform, HazardLayer, -0.5f, 0.5f, 3, 7).gameObject;
            blade.tag = "WindmillBlade";
            blade.GetComponent<BoxCollider2D>().isTrigger = true;
            return mill;
        }

        // The hero comes out at its left end, where its ground lies lower to land on.
        private static LevelBlock VolcanoStart()
        {
            var block = GameplayScene.Block("VolcanoBlock0", Length);
            block.transform.Find("Ground").localPosition += new Vector3(0, -1.5f, 0);
            return block;
        }

        // A boiler over the middle drops lava drops: three a second apart, then a 2 s pause.
        private static LevelBlock Boiler(LevelBlock block)
        {
            var drop = SceneKit.Prefab("LavaDrop");
            drop.layer = HazardLayer;
            drop.AddComponent<Rigidbody2D>();
            drop.AddComponent<BoxCollider2D>().isTrigger = true;
            SceneKit.Add<LavaDrop>(drop, "_rigidbody2D", drop.GetComponent<Rigidbody2D>(), "_renderer", drop.AddComponent<SpriteRenderer>(), "_birthtime", 0.5f, "_lifetime", 3f, "_spriteLength", 1f);
            SceneKit.Add<Boiler>("Boiler", block.transform, "_lavaDropPref", drop.GetComponent<LavaDrop>(), "_dropsToWindow", 2, "_dropDelay", 1f, "_windowTimeout", 2f)
                .transform.localPosition = new Vector3(Length / 2, 6, 0);
            return block;
        }

        // A lava bubble rises from below the ground at two thirds and bursts on the roof.
        private static LevelBlock Bubbles(LevelBlock block)
        {
            GameplayScene.Box("Roof", block.transform, 0, 0, Length, 8, 9);
            var bubble = SceneKit.Prefab("LavaBubble");
            bubble.layer = HazardLayer;
            bubble.AddComponent<Rigidbody2D>().isKinematic = true;
            bubble.AddComponent<BoxCollider2D>().isTrigger = true;
            SceneKit.Add<LavaBubble>(bubble, "_hoverSpeed", 2f, "_scale", 1f);
            return Spawner<UnlockableSpawn>(block, bubble, Length * 2 / 3, -3);
        }

        // A pool and the blank particle it fires, thrown up and gone after a second.
        private static void Pool<T>(Transform scene, string particle, string field, params object[] fields) where T : Component
        {
            var pool = SceneKit.Add<T>(typeof(T).Name, scene, fields);
            SceneKit.Set(pool, field, GameplayScene.Particle(particle));
        }

        private static List<Sprite> Sprites(string name)
        {
            return Enumerable.Range(1, 4).Select(i => GameAssets.Blank<Sprite>(name + i)).ToList();
        }
    }
}
