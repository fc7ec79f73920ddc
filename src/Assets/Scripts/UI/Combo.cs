using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The kill combo shown by the crown and the bless effect: each monster that dies within
    /// ChainTime seconds of the previous one adds a point, and a longer pause ends the combo.
    /// </summary>
    public static class Combo
    {
        private const float ChainTime = 1.5f;
        private static float _points;
        private static float _lastKillTime = float.MinValue;

        static Combo()
        {
            Monster.Died += MonsterOnDied;
        }

        public static float Points
        {
            get { return Time.time - _lastKillTime > ChainTime ? 0 : _points; }
        }

        private static void MonsterOnDied(Monster monster, GameObject killer, DeathType deathType)
        {
            _points = Time.time - _lastKillTime > ChainTime ? 1 : _points + 1;
            _lastKillTime = Time.time;
        }
    }
}
