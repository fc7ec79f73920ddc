/*
 * Shows Bonus through the text localizator, then hides itself after _displayTime seconds through
 * CoroutinesHolder.AfterSeconds, and the callback clears _hidePointer when it runs; Bonus must be
 * set before Show, since Show reads it only once.
 */
using System.Collections;
using Assets.Scripts.Services;
using UnityEngine;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// Briefly shows the coins the piggy bank added to the round.
    /// </summary>
    public class PiggyBankBonus : MonoBehaviour
    {
        [SerializeField]
        private TextLocalizator _bonusText;
        [SerializeField]
        private float _displayTime;
        private IEnumerator _hidePointer;

        public int Bonus { get; set; }

        public void Show()
        {
            _bonusText.SetParams(Bonus);
            gameObject.SetActive(true);
            CoroutinesHolder.AfterSeconds(ref _hidePointer, _displayTime, () =>
            {
                _hidePointer = null;
                gameObject.SetActive(false);
            });
        }
    }
}
