using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The reward chests outside the weapons' chests: the king's gift chest that GameController
    /// spawns at its gift point, and the locked chests the spawner queues into the level, one
    /// prefab for each rarity but the tutorial's (the tower's gift chest is that one).
    /// </summary>
    public static class ChestsScene
    {
        // An opened chest moves to this layer, which the hero runs through.
        private const int OpenedChestLayer = 12;

        public static void Build(Transform scene, GameController game)
        {
            Physics2D.IgnoreLayerCollision(OpenedChestLayer, GameplayScene.HeroLayer);
            SceneKit.Set(game, "GiftChestTemplate", GiftChest());
            var lockedChests = new[] { LockedChestRarity.Common, LockedChestRarity.Rare, LockedChestRarity.Epic }.Select(LockedChest).ToArray();
            SceneKit.Set(scene.GetComponentsInChildren<LockedChestsSpawner>(true)[0], "_chestPrefabs", lockedChests);
            SceneKit.Set(game.LevelController.SpawnController, "LockedChest", lockedChests[0]);
        }

        // It drops to the ground, then hops on the spot; the hero's touch spills its coins.
        private static GiftChest GiftChest()
        {
            var node = SceneKit.Prefab("GiftChest");
            Body(node);
            var chest = SceneKit.Add<GiftChest>(node,
                "CoinsNum", 30,
                "Coin", GameplayScene.Coin(),
                "VertForce", 400f,
                "G", 30f,
                "PushTime", 0.5f,
                "HoverTimeout", 0.2f,
                "_jumping", true);
            return SceneKit.Fill(chest, "LcTransform");
        }

        private static GameObject LockedChest(LockedChestRarity rarity)
        {
            var chest = GameplayScene.Chest("LockedChest" + rarity, "_isLockedChest", true, "_rarity", rarity,
                "VertForce", 400f, "G", 30f, "PushTime", 0.5f, "HoverTimeout", 0.2f, "_jumping", true);
            Body(chest.gameObject);
            return chest.gameObject;
        }

        private static void Body(GameObject node)
        {
            SceneKit.Add<Rigidbody2D>(node).freezeRotation = true;
            SceneKit.Add<BoxCollider2D>(node);
            SceneKit.Add<Animator>(node);
            SceneKit.Add<AudioSource>(node);
            SceneKit.Add<SpriteRenderer>(node);
        }
    }
}
