/*
 * Builds each hero's weapons in code instead of from saved prefabs. Weapons makes a "Weapons"
 * prefab that holds a NoWeapon plus one child per weapon of the hero's helmet. Weapon picks the
 * parts for each type: trigger heads, thrown bodies, rockets, bombs and explosions. It fills the
 * private fields of each part and of each level through SceneKit, with the level number l going
 * into the values that grow with the level. Build runs separately and only tags the UI palette's
 * slot prefab, so that every slot names itself after its weapon when it starts.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Player.Weapons.Axes;
using Assets.Scripts.Player.Weapons.Bombs;
using Assets.Scripts.UI.Weapons;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The heroes' weapons: each hero's WeaponsController prefab holds NoWeapon and the three
    /// weapons of its helmet, with three levels each. At level l a weapon deals l damage, throws l
    /// projectiles, keeps l rockets in flight or lets l explosions follow a bomb. Heads, waves,
    /// projectiles and explosions are trigger boxes; what flies has no gravity, save the bombs.
    /// </summary>
    public static class WeaponsScene
    {
        /// <summary>
        /// Every level array and every per-level value runs from 1 to this count, and the
        /// shurikens' offsets use it as their fixed size.
        /// </summary>
        private const int LevelsCount = 3;

        // The weapons of each helmet, in the order of GameplayScene's heroes.
        private static readonly WeaponType[][] Helmets =
        {
            new[] { WeaponType.Flail, WeaponType.Knives, WeaponType.Bomb },
            new[] { WeaponType.Hammer, WeaponType.Shurikens, WeaponType.Rockets },
            new[] { WeaponType.Lance, WeaponType.Axe, WeaponType.Spears },
            new[] { WeaponType.Lance, WeaponType.Shurikens, WeaponType.Knives },
            new[] { WeaponType.Flail, WeaponType.Rockets, WeaponType.Spears },
            new[] { WeaponType.Hammer, WeaponType.Bomb, WeaponType.Axe },
            new[] { WeaponType.Shurikens, WeaponType.Rockets, WeaponType.Bomb },
            new[] { WeaponType.Hammer, WeaponType.Flail, WeaponType.Lance }
        };

        /// <summary>
        /// The palette's slots take the names of their weapons, so that `show` and `click` tell
        /// them apart as the player tells their icons apart.
        /// </summary>
        public static void Build(UIController ui)
        {
            // The palette and its slot prefab are private fields, so they are read by name.
            var palette = (WeaponPalette)SceneKit.Get(ui, "_weaponPalette");
            ((WeaponSlot)SceneKit.Get(palette, "_weaponSlotPrefab")).gameObject.AddComponent<SlotName>();
        }

        /// <summary>
        /// The hero index must be from 0 to 7 to index Helmets, or Helmets[hero] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static WeaponsController Weapons(int hero)
        {
            // NoWeapon comes first, so weapon indices in the controller are 0 for NoWeapon and 1
            // to 3 in the helmet's order.
            var node = SceneKit.Prefab("Weapons");
            // Concat and Select are lazy, so the weapon nodes are only made when ToArray runs,
            // before the array is handed to the controller.
            var weapons = new Weapon[] { SceneKit.Add<NoWeapon>("NoWeapon", node.transform) }
                .Concat(Helmets[hero].Select(type => Weapon(type, SceneKit.Node(type.ToString(), node.transform))));
            return SceneKit.Add<WeaponsController>(node, "_weapons", weapons.ToArray());
        }

        /// <summary>
        /// Every weapon gets its own AudioSource before its type's parts are added.
        /// </summary>
        private static Weapon Weapon(WeaponType type, GameObject node)
        {
            node.AddComponent<AudioSource>();
            // Bomb has no case of its own and is built by the default branch, as is any other
            // type.
            switch (type)
            {
                case WeaponType.Flail:
                    // For the melee weapons, each level differs only in _damage, which is 1, 2 and
                    // 3.
                    return SceneKit.Add<Flail>(node, "_levelParameters", Levels<Flail>(l => new object[] { "_damage", l }),
                        "_flailHead", Head<FlailHead, Flail>(node, "_flail", 1.5f, 2));
                case WeaponType.Hammer:
                    // The wave is a separate prefab 1 wide and 4 high with no gravity, and the
                    // hammer keeps it as the thing it spawns.
                    var wave = Body("HammerWave", 1, 4);
                    return SceneKit.Add<Hammer>(node, "_levelParameters", Levels<Hammer>(l => new object[] { "_damage", l }),
                        "_hammerWavePref", SceneKit.Add<HammerWave>(wave, "Force", 800f, "_lifeTime", 0.8f, "_movetime", 0.5f));
                case WeaponType.Lance:
                    return SceneKit.Add<Lance>(node, "_levelParameters", Levels<Lance>(l => new object[] { "_damage", l }),
                        "_lanceHead", Head<LanceHead, Lance>(node, "_weapon", 2.5f, 0.5f));
                case WeaponType.Knives:
                    // Knives and spears fly flat with a slight downward push, while the axe gets
                    // gravity 1 and an upward push, so it arcs.
                    var knife = Blade("Knife", type, new Vector2(1000, -200), 0);
                    // At level 2 the knives use Offsets(2), (0.6, 0, 0) and (0.6, -0.4, 0), and
                    // get two references to the same knife prefab, one for each offset.
                    return SceneKit.Add<Knives>(node, "_knifeProjectilePrefab", knife,
                        "_levelParameters", Levels<Knives>(l => new object[] { "_knivesOffsets", Offsets(l), "_knivesProjectiles", Enumerable.Repeat(knife, l).ToArray() }));
                case WeaponType.Axe:
                    var axe = Blade("ThrowingAxe", type, new Vector2(600, 100), 1);
                    return SceneKit.Add<Axe>(node,
                        "_levelParameters", Levels<Axe>(l => new object[] { "_axesOffsets", Offsets(l), "_axesProjectiles", Enumerable.Repeat(axe, l).ToArray() }));
                case WeaponType.Spears:
                    var spear = Blade("Spear", type, new Vector2(1200, -200), 0);
                    return SceneKit.Add<ThrowingSpears>(node,
                        "_levelParameters", Levels<ThrowingSpears>(l => new object[] { "_spearsOffsets", Offsets(l), "_spearsProjectiles", Enumerable.Repeat(spear, l).ToArray() }));
                case WeaponType.Shurikens:
                    // Every shuriken shares one prefab and a fixed damage of 1, whatever the
                    // level.
                    var shuriken = SceneKit.Add<Shuriken>(Body("Shuriken", 0.4f, 0.4f), "LifeTime", 1.5f, "_damage", 1f);
                    // The three forces and the three offsets are fixed for all levels, and the
                    // level sets only how many shurikens are thrown.
                    return SceneKit.Add<ShurikensWeapon>(node, "_projectilePrefab", shuriken,
                        "_levelParameters", Levels<ShurikensWeapon>(l => new object[] { "_projectiles", Enumerable.Repeat(shuriken, l).ToArray() }),
                        "_forces", new[] { new Vector2(1000, 0), new Vector2(1000, -250), new Vector2(1000, -500) },
                        "_projectilesOffsets", Offsets(LevelsCount));
                case WeaponType.Rockets:
                    // Every level shares one rocket prefab. Level l gives damage l and allows at
                    // most l rockets in flight, with one explosion at time offset 0.
                    var rocket = Rocket();
                    return SceneKit.Add<Rockets>(node, "_projectileOffset", new Vector3(0.5f, 0.5f, 0),
                        "_levelParameters", Levels<Rockets>(l => new object[] { "_projectilePrefab", rocket, "_damage", l, "_explosionTimeOffsets", new[] { 0f }, "_maxProjectiles", l }));
                default:
                    // One explosion prefab is shared by the throwable and the droppable bomb.
                    var explosion = Explosion();
                    // For explosionOffsets, level 3 gives [0, 0.3, 0.6]: the first explosion at
                    // once, then one every 0.3 s. All levels have a 1 s timeout.
                    return SceneKit.Add<Bomb>(node, "_throwOffset", new Vector3(0.5f, 0.5f, 0), "_dropOffset", new Vector3(0, -1, 0), "_dropCooldown", 0.5f,
                        "_throwableBombPrefab", Bomb<ThrowableBomb>(explosion, "_applicableForce", new Vector2(400, 300)),
                        "_droppableBombPrefab", Bomb<DroppableBomb>(explosion),
                        "_levelParameters", Levels<Bomb>(l => new object[] { "_timeout", 1f, "_explosionOffsets", Enumerable.Range(0, l).Select(i => i * 0.3f).ToArray() }));
            }
        }

        // The weapon's LevelParameters, level l from 1 on given its fields as name, value pairs.
        private static Array Levels<T>(Func<int, object[]> fields)
        {
            // LevelParameters is a private nested class, so it must be found with NonPublic. If it
            // is missing, type is null and Array.CreateInstance throws.
            var type = typeof(T).GetNestedType("LevelParameters", BindingFlags.NonPublic);
            var levels = Array.CreateInstance(type, LevelsCount);
            for (var l = 1; l <= LevelsCount; l++)
            {
                // Passing true allows a non-public parameterless constructor.
                var level = Activator.CreateInstance(type, true);
                // The pairs for level l are built by calling fields(l), so values such as damage
                // or projectile count come out equal to l.
                SceneKit.Set(level, fields(l));
                // Level l goes into slot l - 1, so the array is zero-based while levels start at
                // 1.
                levels.SetValue(level, l - 1);
            }

            return levels;
        }

        // Where the projectiles start, in front of the hero and one under the other.
        private static Vector3[] Offsets(int count)
        {
            // Each projectile is 0.6 ahead and 0.4 lower than the one before it. For 3 projectiles
            // the y values are 0, -0.4 and -0.8.
            return Enumerable.Range(0, count).Select(i => new Vector3(0.6f, -0.4f * i, 0)).ToArray();
        }

        // A trigger box in front of the hero that hands what it touches to its weapon.
        private static GameObject Head<THead, TWeapon>(GameObject weapon, string field, float width, float height) where THead : Component where TWeapon : Weapon
        {
            // The box's center is 0.5 + width/2 ahead, so its near edge always sits 0.5 in front
            // of the weapon. For the lance (width 2.5) that puts the center at 1.75.
            var head = SceneKit.Node(typeof(THead).Name, weapon.transform, 0.5f + width / 2, 0);
            GameplayScene.Trigger(head, width, height, 0);
            // The weapon component is created here, on the weapon's node, and is handed to the
            // head's field. The caller then fills that same weapon's fields.
            SceneKit.Add<THead>(head, field, weapon.AddComponent<TWeapon>());
            return head;
        }

        /// <summary>
        /// A no-gravity trigger body with sound, made as its own prefab. Gravity 1 is passed for
        /// the axe and the bombs.
        /// </summary>
        private static GameObject Body(string name, float width, float height, float gravity = 0)
        {
            var node = SceneKit.Prefab(name);
            node.AddComponent<Rigidbody2D>().gravityScale = gravity;
            node.AddComponent<AudioSource>();
            return GameplayScene.Trigger(node, width, height, 0);
        }

        private static ThrowingKnifeShellScript Blade(string name, WeaponType type, Vector2 force, float gravity)
        {
            // Every blade is a 0.6 by 0.3 box with damage 1 and a 1 s life, and carries its weapon
            // type.
            return SceneKit.Add<ThrowingKnifeShellScript>(Body(name, 0.6f, 0.3f, gravity), "_weaponType", type, "_damage", 1f, "_force", force, "_lifeTime", 1f);
        }

        // The rocket's sprite leaving the camera's view detonates it.
        private static RocketProjectile Rocket()
        {
            // The rocket component is added before the sprite's ProjectileDestroyer, so the
            // destroyer can be given it.
            var node = Body("Rocket", 0.6f, 0.3f);
            var sprite = SceneKit.Node("Sprite", node.transform);
            var rocket = node.AddComponent<RocketProjectile>();
            SceneKit.Add<ProjectileDestroyer>(sprite, "_projectile", rocket);
            // Each call builds a new explosion prefab for the rocket.
            return SceneKit.Add<RocketProjectile>(node, "_lifeTime", 1.5f, "_flyTime", 0.5f, "_startForce", new Vector2(600, -300), "_force", new Vector2(20, -10),
                "_explosionPrefab", Explosion(), "_rocketSprite", sprite.AddComponent<SpriteRenderer>());
        }

        private static Explosion Explosion()
        {
            // A 3 by 3 trigger that deals 2 damage and lasts 0.5 s.
            var node = SceneKit.Prefab("Explosion");
            GameplayScene.Trigger(node, 3, 3, 0);
            return SceneKit.Add<Explosion>(node, "_damage", 2f, "_lifeTime", 0.5f);
        }

        private static T Bomb<T>(Explosion explosion, params object[] fields) where T : BombProjectile
        {
            // Bombs are the only projectiles that fall with gravity. The prefab is named after the
            // bomb class.
            var node = Body(typeof(T).Name, 0.5f, 0.5f, 1);
            node.AddComponent<SpriteRenderer>();
            // The common fields come first and the caller's pairs are appended, so the throwable
            // bomb adds only its _applicableForce.
            return SceneKit.Add<T>(node, new object[] { "_transform", node.transform, "_explosionPrefab", explosion }.Concat(fields).ToArray());
        }

        /// <summary>
        /// Names a palette slot and its level text after the weapon the slot shows.
        /// </summary>
        public class SlotName : MonoBehaviour
        {
            private void Start()
            {
                // Reads the weapon the slot holds from its private _weapon field. A Flail gives
                // "FlailSlot" and "FlailLevel".
                var slot = GetComponent<WeaponSlot>();
                var type = ((Weapon)SceneKit.Get(slot, "_weapon")).Type;
                name = type + "Slot";
                ((Component)SceneKit.Get(slot, "_level")).name = type + "Level";
            }
        }
    }
}
