using System.Globalization;
using System.Linq;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Followers.Behaviours;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The followers of FollowersData: each one's prefab, phase and rescue block.
    /// A rescue block comes right after a boss, and a boss raises the phase to 3, 5, 7, 8 or 9:
    /// those are the followers' phases, in the order of FollowerType. Followers (layer 17) pass
    /// through the hero and monsters; what hits monsters (layer 18: shots, the falcon) only
    /// through the hero.
    /// </summary>
    public static class FollowersScene
    {
        private const int FollowerLayer = 17, ShotLayer = 18;
        public static readonly int[] Phases = { 3, 5, 7, 8, 9 };

        /// <summary>
        /// The followers in the level for the show command: where each is, the face it makes, and
        /// which one goes with the hero.
        /// </summary>
        public static string Describe()
        {
            return "followers: " + string.Join("; ", Object.FindObjectsOfType<Follower>().Select(f => string.Format(CultureInfo.InvariantCulture, "{0} at {1:0.0}, {2:0.0}, {3}{4}",
                f.name, f.transform.position.x, f.transform.position.y, f.transform.Find("Face").Cast<Transform>().First(t => t.gameObject.activeSelf).name, f.enabled ? " (following)" : string.Empty)));
        }

        public static Follower Follower(FollowerType type)
        {
            foreach (var layer in new[] { GameplayScene.MonsterLayer, GameplayScene.HeroLayer, FollowerLayer })
            {
                Physics2D.IgnoreLayerCollision(FollowerLayer, layer);
            }

            Physics2D.IgnoreLayerCollision(ShotLayer, GameplayScene.HeroLayer);
            var prefab = SceneKit.Prefab(type.ToString());
            prefab.layer = FollowerLayer;
            prefab.AddComponent<AudioSource>();
            Follower follower;
            switch (type)
            {
                case FollowerType.Fay:
                    // Fay flies above and ahead of the hero and strikes with a lightning bolt that
                    // reaches down to the ground, every second dash.
                    follower = SceneKit.Add<Fay>(prefab, "_maxSpeed", 30f, "_acceleration", 60f, "_hightDelta", 1f, "_followSpeed", 3f, "_vertSpeed", 3f,
                        "_offset", new Vector3(1, 3), "_teleportDistance", 12f, "_teleportOffset", new Vector3(0, 3), "_damage", 1f);
                    SceneKit.Add<Shooter>(prefab, "_projectile", Shot<FayLightning>("FayLightning", new Vector2(1, -3), new Vector2(1, 6), new Vector2(1000, 0), 0), "_cooldown", 1);
                    break;
                case FollowerType.Falcon:
                    // The falcon flies at the hero's height behind it and charges every third dash.
                    prefab.layer = ShotLayer;
                    prefab.AddComponent<BoxCollider2D>().isTrigger = true;
                    follower = SceneKit.Add<Falcon>(prefab, "_maxSpeed", 30f, "_acceleration", 60f, "_hightDelta", 1f, "_followSpeed", 3f, "_vertSpeed", 3f,
                        "_offset", new Vector3(-2, -0.5f), "_shotCooldown", 2, "_attackTime", 0.4f, "_attackSpeed", 25f, "_damage", 1f);
                    break;
                case FollowerType.Wizard:
                    follower = SceneKit.Add<TeleportingFollower>(prefab, "_teleportDistance", 12f, "_teleportOffset", new Vector3(-2, 2));
                    break;
                default:
                    // The princess and the elf run behind the hero, and come back over him when
                    // they have fallen behind; the elf shoots an arrow every second dash.
                    prefab.AddComponent<Rigidbody2D>().freezeRotation = true;
                    prefab.AddComponent<BoxCollider2D>();
                    if (type == FollowerType.Princess)
                    {
                        follower = SceneKit.Add<JumpingFollower>(prefab, "_followSpeed", 3f, "_jumpForce", 300f, "_offset", new Vector3(-3, 0),
                            "_teleportDistance", 12f, "_teleportOffset", new Vector3(-3, 2));
                        break;
                    }

                    follower = SceneKit.Add<Elf>(prefab, "_followSpeed", 3f, "_jumpForce", 300f, "_offset", new Vector3(-2, 0),
                        "_teleportDistance", 12f, "_teleportOffset", new Vector3(-2, 2), "_damage", 1f);
                    SceneKit.Add<Shooter>(prefab, "_projectile", Shot<ElfArrow>("ElfArrow", new Vector2(0.5f, 0.3f), new Vector2(1, 0.3f), new Vector2(1000, 150), 1f), "_cooldown", 1);
                    break;
            }

            SceneKit.Set(follower, "_followerType", type);
            var face = SceneKit.Node("Face", prefab.transform);
            SceneKit.Add<FaceEmotions>(prefab,
                "_customEmotions", new[] { Emotion("Smile", face), Emotion("Wink", face) },
                "_sadness", Emotion("Sadness", face),
                "_default", SceneKit.Node("Default", face.transform));
            return follower;
        }

        private static GameObject Emotion(string name, GameObject face)
        {
            var emotion = SceneKit.Node(name, face.transform);
            emotion.SetActive(false);
            return emotion;
        }

        // A shot starts at the offset from its follower, pushed once by the force, and lives a
        // second; its box (x by y) is a trigger, beside the polygon that the arrow turns off as it
        // sticks.
        private static T Shot<T>(string name, Vector2 offset, Vector2 size, Vector2 force, float gravityScale) where T : HeroFollowerProjectile
        {
            var prefab = SceneKit.Prefab(name);
            prefab.layer = ShotLayer;
            prefab.transform.position = offset;
            prefab.AddComponent<Rigidbody2D>().gravityScale = gravityScale;
            var box = prefab.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = true;
            prefab.AddComponent<PolygonCollider2D>();
            return SceneKit.Add<T>(prefab, "_lifeTime", 1f, "_force", force);
        }

        // The hero meets the rescue trigger at 4 and walks to the stop trigger at 10, before the
        // princess or the cage at 12 and the big chest at 14.
        public static LevelBlock RescueBlock(FollowerType type)
        {
            var block = GameplayScene.Block(type + "RescueBlock", 20);
            var chestNode = SceneKit.Node("BigChest", block.transform, 14, 1);
            chestNode.AddComponent<Rigidbody2D>().isKinematic = true;
            chestNode.AddComponent<Animator>();
            chestNode.AddComponent<AudioSource>();
            SceneKit.Set(block, "_bigChest", SceneKit.Fill(SceneKit.Add<ChestScript>(chestNode, "Coins", 20), "LcTransform"));
            Trigger<PrincessTriggerScript>("RescueTrigger", block, 4);
            var stop = Trigger<PrincessStopTrigger>("StopTrigger", block, 10);
            if (type == FollowerType.Princess)
            {
                SceneKit.Set(stop, "Princess", SceneKit.Add<GirlScript>(SceneKit.Node("Princess", block.transform, 12, 1)));
            }
            else
            {
                SceneKit.Set(stop, "_obj", SceneKit.Node(type + "Cage", block.transform, 12, 1));
            }

            return block;
        }

        private static T Trigger<T>(string name, LevelBlock block, float x) where T : Component
        {
            var node = GameplayScene.Trigger(SceneKit.Node(name, block.transform, x, 8), 1, 20, 0);
            return SceneKit.Add<T>(node, "LevelBlock", block);
        }
    }
}
