using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Game;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.PushNotificationsSystem;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Services.SocialNetworking;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.LockedChests;
using Assets.Scripts.UI;
using TMPro;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The level of main_optim: GameController, LevelController with its blocks, the camera, the
    /// heroes and the other scene objects, and the ScriptableObject assets. The ground of the
    /// level is y = -4; the hero stands at y = -3.
    /// </summary>
    public static class GameplayScene
    {
        // The physics layers of the project's settings: the scenery, the monsters, the hero and
        // the fall triggers under the level. Monsters pass through each other, and heroes do.
        internal const int GroundLayer = 8, MonsterLayer = 9, HeroLayer = 16, FallLayer = 26;

        public static GameController Build(Transform scene, UIController ui)
        {
            // Hero 1 is the piggy bank (Purchaser gives helmet 1 through the piggy window).
            var heroes = new[] { "knight_armor", "piggy_bank_armor", "red_dragon_armor", "unicorn_armor", "prince_armor", "romantik_armor", "bat_armor", "iron_armor" }
                .Select((id, i) => Hero(id, WeaponsScene.Weapons(i))).ToArray();
            HeroesScene.Build(heroes);
            GameAssets.Register(heroes);
            WeaponsScene.Build(ui);
            Physics2D.gravity = new Vector2(0, -9.81f);
            Physics2D.IgnoreLayerCollision(MonsterLayer, MonsterLayer);
            // A hero swapped for another (the armor window's preview) is gone the next frame.
            Physics2D.IgnoreLayerCollision(HeroLayer, HeroLayer);

            var gameNode = SceneKit.Node("GameController", scene);
            gameNode.AddComponent<AudioSource>();
            var game = SceneKit.Add<GameController>(gameNode,
                "UIController", ui,
                "Version", 1.1f,
                "CharacterList", heroes,
                "AvailableArmors", new bool[heroes.Length],
                "AvailableArmorNamesArray", heroes.Select(h => h.Name).ToArray(),
                "ArmorsForTestDrive", heroes.Select((h, i) => i >= 2).ToArray(),
                "CharactersToPlay", new bool[heroes.Length],
                "PrincessStealTimeout", 86400f,
                "PhaseBorders", new[] { 50, 100, 150, 200, 250, 300, 350, 400, 450, 500 },
                "PointsToChest", 20,
                "PointsToScroll", 100,
                "PointsToBoss", 40,
                "PointsToUnlockable", 100,
                "PointsToLockedChest", 800,
                "PointsToSecondPlanObj", 10,
                "PointsToThirdPlanObj", 30,
                "PointsToThirdPlanObjVolcano", 50,
                "PointsToFourthPlanObj", 1000,
                // The camera follows the hero's position rather than its body's velocity.
                "IsCameraInertionOn", true,
                "_defaultColor", Color.white,
                "_volcanoColor", new Color(1f, 0.6f, 0.5f),
                "_piggyBankEarnedGoldMultiplier", 1.5f,
                "_piggyBankId", heroes[1].Id,
                "Exclam", SceneKit.Add<ExclamScript>(SceneKit.Prefab("Exclam")),
                "TowerChestPref", Chest("TowerChest", "IsTowerChest", true, "Coins", 10),
                "GiftTowerChestPref", Chest("GiftTowerChest", "IsTowerChest", true, "_isLockedChest", true, "_rarity", LockedChestRarity.Tutorial),
                "LevelBlock_Tutorial_Pref", Block("TutorialBlock", 30, -40, -4),
                "TutorialSpawn", SceneKit.Node("TutorialSpawn", scene, -37, -3),
                // The tower chests stand at the tower's foot, where the hero's first dash lands.
                "TowerChestSpawn", SceneKit.Node("TowerChestSpawn", scene, 1.1f, -3),
                "GiftSpawnPoint", SceneKit.Node("GiftSpawnPoint", scene, 2, -3));
            // The gift waits by the tower on ground of its own, which stays when the start block is hidden.
            Box("GiftGround", scene, GroundLayer, 1, 3, -6, -4);

            var tutorialNode = SceneKit.Node("TutorialController", scene);
            var tutorial = SceneKit.Add<TutorialController>(tutorialNode,
                "_blocker", Inactive("Blocker", tutorialNode.transform),
                "_towerWatchNewSpellHint", Inactive("TowerWatchNewSpellHint", tutorialNode.transform),
                "_helmetsHint", Inactive("HelmetsHint", tutorialNode.transform));

            var level = Level(scene, game);
            WorldsScene.Build(scene, ui.transform, level, game);
            // The canvas renders in the camera's space: the coin counter is at the view's top left.
            SceneKit.Set(ui, "_coinsTargetTransform", SceneKit.Node("CoinsTarget", level.MainCam.transform, -3.5f, 7.5f).transform);

            var musicNode = SceneKit.Node("MusicScript", scene);
            musicNode.AddComponent<AudioSource>();
            SceneKit.Add<MusicScript>(musicNode,
                "_gameplayTracks", Enumerable.Range(1, 3).Select(i => GameAssets.Blank<AudioClip>("GameplayTrack" + i)).ToArray(),
                "_trackPoints", new[] { 100, 250 });
            SceneKit.Add<ParticlesManager>("ParticlesManager", scene,
                "_bloodCubes", SceneKit.Add<ParticleSystem>("BloodCubes", level.MainCam.transform));
            SceneKit.Add<SpeechControllerScript>("SpeechController", scene,
                "HeroLastCries", Clips("HeroLastCry", 2),
                "OrkLastCries", Clips("OrkLastCry", 2));
            // The pool's coins wait inactive until a spawn throws them.
            var pooledCoin = Coin();
            pooledCoin.gameObject.SetActive(false);
            SceneKit.Add<CoinPullScript>("CoinPull", scene, "_coin", pooledCoin);
            SceneKit.Add<BloodBlockPull>("BloodBlockPull", scene, "BloodCube", Particle("BloodCube"));
            SceneKit.Add<FollowersManager>("FollowersManager", scene, "PrincessStealTimeout", 86400f);
            var items = SceneKit.Add<ItemsManager>("ItemsManager", scene, "GameController", game);
            SceneKit.Add<PushNotifications>("PushNotifications", scene);
            SceneKit.Add<DailyQuestsManager>("DailyQuestsManager", scene);
            SceneKit.Add<PremiumPackManager>("PremiumPackManager", scene,
                "_premiumPackDescriptions", new List<PremiumPackDescription> { Pack("premium_pack_prince", "prince_armor"), Pack("premium_pack_unicorn", "unicorn_armor") });
            SceneKit.Add<SocialNetworksManager>("SocialNetworksManager", scene);
            SceneKit.Add<LockedChestsSpawner>("LockedChestsSpawner", scene);
            SceneKit.Add<Purchaser>("Purchaser", scene);
            SceneKit.Add<FramesRecorder>("FramesRecorder", scene, "_camera", level.MainCam);

            SceneKit.Set(game,
                "LevelController", level,
                "CameraScript", level.CameraScript,
                "ItemsManager", items,
                "_tutorialController", tutorial,
                "AdManager", SceneKit.Add<AdManager>("AdManager", scene),
                "_nativeLeaderboards", SceneKit.Add<NativeLeaderboards>("NativeLeaderboards", scene, "_leaderboardId", "best_score"),
                "ScoreScript", ui.GetComponentsInChildren<ScoreScript>(true).FirstOrDefault(),
                "_shareLastMomentsWindow", ui.GetComponentsInChildren<ShareLastMomentsWindow>(true).FirstOrDefault());
            TutorialScene.Build(scene, game);
            TowerScene.Build(scene, game);
            ChestsScene.Build(scene, game);
            return game;
        }

        // A block runs from x to x + length, with the checkpoint and the camera's spot in the middle;
        // without a parent it is a prefab. Its ground (layer 8) tops out at the block's y, save for
        // a gap in the middle or a step up in the second half; a fall trigger (layer 26) lies under
        // it. Monsters stand at a third and two thirds of it, gold hangs over the middle.
        public static LevelBlock Block(string name, float length, float x = 0, float y = 0, Transform parent = null, float gap = 0, float step = 0)
        {
            var node = parent == null ? SceneKit.Prefab(name) : SceneKit.Node(name, parent);
            node.transform.position = new Vector3(x, y, 0);
            Box("Ground", node.transform, GroundLayer, 0, length / 2 - gap / 2, -2, 0);
            Box("Ground", node.transform, GroundLayer, length / 2 + gap / 2, length, -2, step);
            Box("FallTrigger", node.transform, FallLayer, 0, length, -10, -8).isTrigger = true;
            return SceneKit.Add<LevelBlock>(node,
                "CheckPoint", SceneKit.Node("CheckPoint", node.transform, length / 2, 0),
                "SpotPoint", SceneKit.Node("SpotPoint", node.transform, length / 2, 3),
                "ExitPoint", SceneKit.Node("ExitPoint", node.transform, length, 0),
                "SpawnPointList", new[] { length / 3, length * 2 / 3 }.Select(at =>
                    SceneKit.Add<MonsterSpawnPoint>(SceneKit.Node("MonsterSpawnPoint", node.transform, at, (at > length / 2 ? step : 0) + 0.8f))).ToList(),
                "GoldSpawnPointList", new List<GoldSpawnPoint> { SceneKit.Add<GoldSpawnPoint>(SceneKit.Node("GoldSpawnPoint", node.transform, length / 2, 2.5f)) },
                "GoldSpawPrbability", 0.5f);
        }

        // A solid or trigger box from (left, bottom) to (right, top) of the parent.
        internal static BoxCollider2D Box(string name, Transform parent, int layer, float left, float right, float bottom, float top)
        {
            var node = SceneKit.Node(name, parent, (left + right) / 2, (bottom + top) / 2);
            node.layer = layer;
            var box = node.AddComponent<BoxCollider2D>();
            box.size = new Vector2(right - left, top - bottom);
            return box;
        }

        // A trigger box on the object itself, so that its own scripts hear of what enters it.
        internal static GameObject Trigger(GameObject node, float width, float height, float up)
        {
            var box = node.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.offset = new Vector2(0, up);
            box.isTrigger = true;
            return node;
        }

        // LevelController moves the camera rig; block 0 is the start block in the scene, at the tower.
        private static LevelController Level(Transform scene, GameController game)
        {
            var startBlock = Block("StartBlock", 20, -10, -4, scene);
            var rig = SceneKit.Node("LevelController", scene, 0, -1);
            var cameraNode = SceneKit.Node("Main Camera", rig.transform);
            cameraNode.transform.localPosition = new Vector3(0, 0.1f, -10);
            cameraNode.tag = "MainCamera";
            var camera = cameraNode.AddComponent<Camera>();
            camera.orthographicSize = 9;
            var cameraScript = SceneKit.Add<CameraScript>(cameraNode,
                "GameController", game,
                "PortrSize", 9f,
                "LandsSize", 6f,
                "_portSizeVolcano", 9,
                "_landSizeVolcano", 6,
                "_maxOrtoSize", 11f,
                "ShakeTimeout", 0.1f);

            // The clouds are switched on by GameController.Start.
            var cloudsNode = SceneKit.Node("Clouds", rig.transform);
            cloudsNode.SetActive(false);
            var clouds = SceneKit.Add<CloudController>(cloudsNode,
                "_clouds", new[] { SceneKit.Node("Cloud1", cloudsNode.transform, -8, 6).transform, SceneKit.Node("Cloud2", cloudsNode.transform, 1, 8).transform, SceneKit.Node("Cloud3", cloudsNode.transform, 9, 5).transform },
                "_speed", 0.5f,
                "_wrapDistance", 15f);
            // Phase 1 has the small orc; from phase 2 on, the big one comes too.
            var orc = Monster("Orc", 1, 3);
            var bigOrc = Monster("BigOrc", 2, 5);
            var spawn = SceneKit.Add<SpawnController>("SpawnController", rig.transform,
                "GameController", game,
                "CurMonsters", new GameObject[12],
                "Monsters", new[] { orc },
                "Chest", Chest("Chest", "Coins", 10, "VertForce", 500f, "G", 30f, "PushTime", 0.3f, "HoverTimeout", 0.2f, "IsJumping", true).gameObject,
                "FlGold", FlGold());
            foreach (var phase in new[] { "MonstersPhase2", "MonstersPhase3", "MonstersPhase4", "MonstersPhase5", "MonstersPhase6", "MonstersPhase7", "MonstersPhase8", "MonstersPhase9", "MonstersPhase10" })
            {
                SceneKit.Set(spawn, phase, new[] { orc, bigOrc });
            }

            var level = rig.AddComponent<LevelController>();
            SceneKit.Set(level,
                "GameController", game,
                "SpawnController", spawn,
                "CameraScript", cameraScript,
                "MainCam", camera,
                "CloudController", clouds,
                "LevelBlocksList", new[] { startBlock, null, null, null, null },
                "LevelBlocksListPrefs", new[] { null, Block("LevelBlock1", 20), Block("LevelBlock2", 20, gap: 3), Block("LevelBlock3", 20, step: 1), Block("LevelBlock4", 20) },
                "PhaseBlock_1", new[] { 1, 2 },
                "PhaseBlock_2", new[] { 1, 2, 3 },
                "PhaseBlock_3", new[] { 2, 3, 4 },
                "PhaseBlock_4", new[] { 1, 2, 3, 4 },
                "UnlockableBlocks", Enumerable.Range(0, 10).Select(i => i == 0 ? null : Block("UnlockableBlock" + i, 20)).ToArray(),
                "UnlockableBlocksInst", new LevelBlock[10],
                "ThirdPlanIslands", new[] { SceneKit.Add<MountainScript>(SceneKit.Prefab("Island"), "IsIsland", true, "SpeedCoef", 0.5f) },
                "SpellBlocks", Enumerable.Range(1, 5).Select(i => Block("SpellBlock" + i, 20, 10, -4)).ToArray(),
                "HightDelta", 2f,
                "DistDelta", 1.5f,
                "FollowSpeed", 5f);
            SceneKit.Fill(level, "LevelControllerTransform");
            SceneKit.Set(spawn, "LevelController", level);
            SceneKit.Set(cameraScript, "LevelController", level);
            return level;
        }

        private static CharacterController Hero(string id, WeaponsController weapons)
        {
            var node = SceneKit.Prefab(id);
            node.tag = "Player";
            // Chests open on contact with layer 16.
            node.layer = HeroLayer;
            node.AddComponent<Rigidbody2D>().freezeRotation = true;
            node.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
            node.AddComponent<Animator>();
            node.AddComponent<AudioSource>();
            node.AddComponent<SpriteRenderer>();
            var hero = node.AddComponent<CharacterController>();
            SceneKit.Set(hero,
                "Id", id,
                "Name", CultureInfo.InvariantCulture.TextInfo.ToTitleCase(id.Replace("_armor", string.Empty).Replace('_', ' ')),
                "HitPoints", 1f,
                "VertForce", 600f,
                "Speed", 10f,
                "DashAcceleration", 100f,
                "DashAccelTime", 0.05f,
                "CruiseSpeed", 15f,
                "DashCruiseTime", 0.2f,
                "DashDeceleration", 100f,
                "DashDecelTime", 0.1f,
                "DashFreaseTime", 0.05f,
                "BumpSpeed", -10f,
                "BumpTime", 0.2f,
                "PushTime", 0.1f,
                "_weaponsPrefab", weapons,
                "Sparks", SceneKit.Add<HeroSparksScript>(SceneKit.Prefab("Sparks")));
            return SceneKit.Fill(hero, "CharacterControllerTransform");
        }

        // A monster (layer 9) that hops on its jump series, hovers a moment at the top and drops.
        internal static GameObject Monster(string name, float hitPoints, int coins)
        {
            var node = SceneKit.Prefab(name);
            node.tag = "Monster";
            node.layer = MonsterLayer;
            var body = node.AddComponent<Rigidbody2D>();
            body.gravityScale = 2;
            body.freezeRotation = true;
            node.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
            node.AddComponent<Animator>();
            node.AddComponent<AudioSource>();
            var monster = node.AddComponent<Monster>();
            SceneKit.Set(monster,
                "HitPoints", hitPoints,
                "Coins", coins,
                "Series", new[] { 500f, 650f },
                "PushTime", 0.1f,
                "HoverTimeout", 0.3f,
                "_jumping", true,
                "_spriteRenderer", node.AddComponent<SpriteRenderer>(),
                "Dialog", Dialog());
            SceneKit.Fill(monster, "Shield", "AxeWeapon", "ClubWeapon", "_selfDeathTrigger", "_flail", "_flail2");
            return node;
        }

        private static DialogScript Dialog()
        {
            var node = SceneKit.Prefab("Dialog");
            node.AddComponent<TextMeshPro>();
            return SceneKit.Add<DialogScript>(node, "_textLocalizator", node.AddComponent<TextMeshLocalizator>());
        }

        // A coin thrown up that then flies to the coin counter.
        internal static CoinScript Coin()
        {
            var node = SceneKit.Prefab("Coin");
            node.AddComponent<Rigidbody2D>();
            return SceneKit.Add<CoinScript>(node, "VertForce", 400f, "CoinPrice", 1, "Acceleration", 200f);
        }

        // Gold hanging in the level: the hero's touch turns it into a coin.
        private static GameObject FlGold()
        {
            var node = SceneKit.Prefab("FlGold");
            node.AddComponent<BoxCollider2D>().isTrigger = true;
            SceneKit.Add<FlGoldScript>(node, "Coin", Coin());
            return node;
        }

        // A blank particle, thrown up and gone after a second.
        internal static BloodScript Particle(string name)
        {
            return SceneKit.Add<BloodScript>(SceneKit.Prefab(name), "_minForce", new Vector2(-100, 100), "_maxForce", new Vector2(100, 300), "_lifeTime", 1f);
        }

        private static List<AudioClip> Clips(string name, int count)
        {
            return Enumerable.Range(1, count).Select(i => GameAssets.Blank<AudioClip>(name + i)).ToList();
        }

        internal static ChestScript Chest(string name, params object[] fields)
        {
            var node = SceneKit.Prefab(name);
            node.AddComponent<Rigidbody2D>();
            node.AddComponent<BoxCollider2D>();
            node.AddComponent<Animator>();
            node.AddComponent<AudioSource>();
            var chest = node.AddComponent<ChestScript>();
            SceneKit.Set(chest, fields);
            return SceneKit.Fill(chest, "LcTransform");
        }

        private static GameObject Inactive(string name, Transform parent)
        {
            var node = SceneKit.Node(name, parent);
            node.SetActive(false);
            return node;
        }

        private static PremiumPackDescription Pack(string productId, string helmetId)
        {
            var pack = new PremiumPackDescription();
            SceneKit.Set(pack, "_productId", productId, "_helmetId", helmetId);
            return pack;
        }
    }
}
