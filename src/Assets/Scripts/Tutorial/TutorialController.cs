using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Tutorial
{
    /// <summary>
    /// On the first launch the hero stands in the tutorial block and waits for a tap: the tap hint
    /// shows and taps go to GameController.Go until the first one starts the run. Later stages of
    /// the tutorial show their hint over a blocker, and a tap on the blocker starts the round.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _tapHint;
        [SerializeField]
        private GameObject _blocker;
        [SerializeField]
        private GameObject _towerWatchNewSpellHint;
        [SerializeField]
        private GameObject _helmetsHint;
        [SerializeField]
        private GameObject _questsHint;

        private void OnEnable()
        {
            GameController.RoundStarted += GameControllerOnRoundStarted;
        }

        private void OnDisable()
        {
            GameController.RoundStarted -= GameControllerOnRoundStarted;
        }

        /// <summary>
        /// Polled, since GameController decides on the tutorial in its own Start. The wait ends
        /// with the first tap, which turns the UI off, and the tutorial ends at the start trigger.
        /// </summary>
        private void Update()
        {
            var gameController = MonoSingleton<GameController>.Instance;
            var isWaitingForTap = gameController.IsTutorial && gameController.UIController.IsUiActive;
            if (isWaitingForTap)
            {
                GameController.IsGoButtonActive = true;
            }
            _tapHint.SetActive(isWaitingForTap);
        }

        public bool IsBlocker(GameObject target)
        {
            return target == _blocker;
        }

        /// <summary>
        /// Shows the hint of the current stage over the blocker; nothing when no stage is pending.
        /// The daily quests window calls it as it shows: its first display explains the quests once.
        /// </summary>
        public void LaunchTutorial()
        {
            _questsHint.SetActive(!GameData.IsQuestsTutorialComplete);
            GameData.IsQuestsTutorialComplete = true;
            var hint = GetStageHint(GameData.TutorialStage);
            if (hint == null)
            {
                return;
            }
            _blocker.SetActive(true);
            hint.SetActive(true);
        }

        /// <summary>
        /// The round a stage hint waits for has started, so that stage is done.
        /// </summary>
        private void GameControllerOnRoundStarted()
        {
            if (!_blocker.activeSelf)
            {
                return;
            }
            _blocker.SetActive(false);
            _towerWatchNewSpellHint.SetActive(false);
            _helmetsHint.SetActive(false);
            GameData.TutorialStage = TutorialStage.None;
        }

        private GameObject GetStageHint(TutorialStage stage)
        {
            switch (stage)
            {
                case TutorialStage.TowerWatchNewSpell:
                    return _towerWatchNewSpellHint;
                case TutorialStage.Helmets:
                    return _helmetsHint;
                default:
                    return null;
            }
        }
    }
}
