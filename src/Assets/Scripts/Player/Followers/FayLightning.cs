/*
 * Projectile that adds no behaviour to HeroFollowerProjectile.
 */
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.Player.Followers
{
    public class FayLightning : HeroFollowerProjectile
    {
    }
}
