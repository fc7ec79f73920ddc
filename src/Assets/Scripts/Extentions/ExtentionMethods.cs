/*
 * Small helpers: null-checked delegate calls, approximate float equality, name-based casts between
 * weapon and related enums, and image alpha.
 */
using System;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Player.Weapons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Extentions
{
    public static class ExtentionMethods
    {
        public static void SafeInvoke(this Action action)
        {
            // The delegate is a parameter, so the reference tested is the one invoked, even if the
            // source event changes between the two lines.
            if (action != null)
            {
                action();
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            if (action != null)
            {
                action(arg1, arg2);
            }
        }

        public static void SafeInvoke<T1, T2, T3>(this Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
        {
            if (action != null)
            {
                action(arg1, arg2, arg3);
            }
        }

        public static bool IsEqual(this float value, float other)
        {
            // Uses Mathf.Approximately instead of ==, so tiny rounding differences still count as
            // equal.
            return Mathf.Approximately(value, other);
        }

        public static DeathType ToDeathType(this WeaponType weaponType)
        {
            // Converts by name, so it only works for weapon types that have a DeathType of the
            // same name. Any other throws ArgumentException.
            return (DeathType)Enum.Parse(typeof(DeathType), weaponType.ToString());
        }

        public static WeaponType ToWeaponType(this AcquirableObjectType acquirableObjectType)
        {
            // The object type must have a WeaponType of the same name, or Enum.Parse throws.
            return (WeaponType)Enum.Parse(typeof(WeaponType), acquirableObjectType.ToString());
        }

        public static AcquirableObjectType ToAcquirableObjectType(this WeaponType weaponType)
        {
            return (AcquirableObjectType)Enum.Parse(typeof(AcquirableObjectType), weaponType.ToString());
        }

        public static void SetAlpha(this Image image, float alpha)
        {
            // Color is a struct, so it is copied, changed and assigned back. Setting image.color.a
            // directly would not compile.
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
