using UnityEngine;

namespace Assets.Scripts.Player.Spells
{
    /// <summary>
    /// The spell the hero carries. It starts charged; Use spends the charge on the spell, and the
    /// charge comes back one point of distance at a time (RestoreEnergy) until it reaches
    /// _energyCapacity. Casting freezes the hero for CastTimeout before the spell can be used.
    /// </summary>
    public class Scroll : MonoBehaviour
    {
        [SerializeField]
        private SpellType _spellType;
        [SerializeField]
        private float _castTimeout;
        [SerializeField]
        private int _energyCapacity;
        [SerializeField]
        private GameObject _castEffect;
        [SerializeField]
        private GameObject _spellEffect;

        private CharacterController _owner;
        private int _energy;

        public float CastTimeout
        {
            get { return _castTimeout; }
        }

        public bool IsReady
        {
            get { return _energy >= _energyCapacity; }
        }

        public void Initialize(CharacterController owner)
        {
            _owner = owner;
            _energy = _energyCapacity;
        }

        public void RestoreEnergy()
        {
            if (_energy < _energyCapacity)
            {
                _energy++;
            }
        }

        public void Cast()
        {
            if (_castEffect)
            {
                _castEffect.SetActive(true);
            }
        }

        public void BreakCast()
        {
            if (_castEffect)
            {
                _castEffect.SetActive(false);
            }
        }

        /// <summary>
        /// Spends the charge and starts the spell; it lasts until Interrupt.
        /// </summary>
        public void Use()
        {
            BreakCast();
            _energy = 0;
            if (_spellEffect)
            {
                _spellEffect.SetActive(true);
            }

            switch (_spellType)
            {
                case SpellType.Breakthrough:
                    _owner.Breakthrough();
                    break;
                case SpellType.Dive:
                    _owner.Dive();
                    break;
            }
        }

        public void Interrupt()
        {
            if (_spellEffect)
            {
                _spellEffect.SetActive(false);
            }
        }
    }
}
