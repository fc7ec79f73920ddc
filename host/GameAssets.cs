/*
 * Creates the game's settings and data assets in memory and registers each with Resources under
 * its class name. Asset builds a ScriptableObject and Data builds a plain container, and both fill
 * them from alternating field names and values. One data entry is made for each value of the
 * follower, weapon and spell enums, and each entry's icons and prefabs are made on the spot.
 */
using System;
using System.Linq;
using Assets.Scripts.Player.Followers;
using Assets.Scripts.Player.Spells;
using Assets.Scripts.Player.Weapons;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.UI.Weapons;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// The ScriptableObject assets of the game's Resources folder: GameSettings, FollowersData,
    /// WeaponsData, SpellsData and Client, registered so that SingletonResourcesAsset finds them.
    /// </summary>
    public static class GameAssets
    {
        /// <summary>
        /// heroes becomes the settings' character list in the order given.
        /// </summary>
        public static void Register(CharacterController[] heroes)
        {
            Register(Asset<GameSettings>(
                "_isConnectedToFacebook", true,
                "_isLocalSocialAutoAuthenticationRequired", true,
                "_charactersList", heroes.ToList(),
                "_reviveUnlockRound", 3,
                "_towerUnlockRound", 5,
                "_towerLevelUpgradePrices", new[] { 10, 25, 50, 100, 200 },
                "_tempOfferWindowDisplayTimeOffset", 86400f,
                "_uiGrayscaleMaterial", Blank<Material>("UIGrayscale"),
                "_uiDefaultMaterial", Blank<Material>("UIDefault")));
            // Every FollowerType value gets an entry, and FollowerData reads FollowersScene.Phases
            // at each value's integer index, so that array needs an element for every value.
            Register(Asset<FollowersData>("_data", Enum.GetValues(typeof(FollowerType)).Cast<FollowerType>().Select(FollowerData).ToArray()));
            // WeaponType.None gets no entry; every other value does.
            Register(Asset<WeaponsData>("_data", Enum.GetValues(typeof(WeaponType)).Cast<WeaponType>().Where(t => t != WeaponType.None).Select(WeaponData).ToArray()));
            // The tower level is the enum value plus one: value 0 is passed as level 1 and value 2
            // as level 3.
            Register(Asset<SpellsData>("_data", Enum.GetValues(typeof(SpellType)).Cast<SpellType>().Select(t => SpellData(t, (int)t + 1)).ToArray()));
            Register(Asset<Client>());
        }

        public static T Blank<T>(string name) where T : Object
        {
            // The true argument lets Activator use a non-public parameterless constructor as well
            // as a public one.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
            return asset;
        }

        private static void Register<T>(T asset) where T : ScriptableObject
        {
            // The asset's name is set to the key it is registered under, for example
            // "WeaponsData".
            asset.name = typeof(T).Name;
            Resources.Register(typeof(T).Name, asset);
        }

        /// <summary>
        /// fields alternate name and value, as in "_data" followed by the array.
        /// </summary>
        private static T Asset<T>(params object[] fields) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            SceneKit.Set(asset, fields);
            return asset;
        }

        /// <summary>
        /// Like Asset, but for plain classes made with new, such as the dictionary containers.
        /// </summary>
        private static T Data<T>(params object[] fields) where T : new()
        {
            var data = new T();
            SceneKit.Set(data, fields);
            return data;
        }

        // The followers' prefabs, phases and rescue blocks are in FollowersScene.
        private static FollowersData.DictionaryElement FollowerData(FollowerType type)
        {
            // Each follower's name is its enum name, and its icon is a blank sprite named after
            // it, such as the type followed by "Icon".
            return new FollowersData.DictionaryElement
            {
                Key = type,
                Value = Data<FollowersData.DataContainer>(
                    "_icon", Blank<Sprite>(type + "Icon"),
                    "_name", type.ToString(),
                    "_phase", FollowersScene.Phases[(int)type],
                    "_rescueBlock", FollowersScene.RescueBlock(type),
                    "_introBlock", GameplayScene.Block(type + "IntroBlock", 20, 10, -4),
                    "_follower", FollowersScene.Follower(type))
            };
        }

        private static WeaponsData.DictionaryElement WeaponData(WeaponType type)
        {
            return new WeaponsData.DictionaryElement
            {
                Key = type,
                Value = Data<WeaponsData.DataContainer>(
                    "_weaponPaletteIcon", Blank<Sprite>(type + "PaletteIcon"),
                    "_weaponAcquisitionIcon", Blank<Sprite>(type + "AcquisitionIcon"),
                    "_localizationKey", type.ToString())
            };
        }

        // The spells open one a tower level, in the order of SpellType; higher levels open none.
        private static SpellsData.DictionaryElement SpellData(SpellType type, int towerLevel)
        {
            // Each scroll is its own prefab, named by the spell plus "Scroll", with two child
            // nodes for the cast and spell effects.
            var prefab = SceneKit.Prefab(type + "Scroll");
            var castEffect = SceneKit.Node("CastEffect", prefab.transform);
            var spellEffect = SceneKit.Node("SpellEffect", prefab.transform);
            // Both effect nodes are deactivated before the Scroll component receives them, so it
            // starts with both hidden.
            castEffect.SetActive(false);
            spellEffect.SetActive(false);
            var scroll = SceneKit.Add<Scroll>(prefab,
                "_spellType", type,
                "_castTimeout", 0.5f,
                "_energyCapacity", 20,
                "_castEffect", castEffect,
                "_spellEffect", spellEffect);
            return new SpellsData.DictionaryElement
            {
                Key = type,
                Value = Data<SpellsData.DataContainer>("_scroll", scroll, "_isPassive", false, "_towerLevel", towerLevel)
            };
        }
    }
}
