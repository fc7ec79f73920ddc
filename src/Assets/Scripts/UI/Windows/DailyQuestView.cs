using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Windows
{
    /// <summary>
    /// One quest of the daily quests window, bound by Index to the manager's quest list. A quest
    /// whose reward is taken, or which the player discarded, leaves the view without a model.
    /// </summary>
    public class DailyQuestView : ButtonComponent
    {
        [SerializeField]
        private TextMeshProUGUI _descriptionText;
        [SerializeField]
        private TextMeshProUGUI _progressText;
        [SerializeField]
        private GameObject _completeMark;
        [SerializeField]
        private Button _discardButton;

        public DailyQuestModel Model { get; private set; }

        public int Index { get; set; }

        public DialogWindow DiscardDialog { get; set; }

        public bool IsInteractable
        {
            set
            {
                GetComponent<Button>().interactable = value;
                _discardButton.interactable = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _discardButton.onClick.AddListener(DiscardButtonOnClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _discardButton.onClick.RemoveListener(DiscardButtonOnClick);
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void Initialize()
        {
            var model = DailyQuestsManager.DailyQuestsModels.ElementAt(Index);
            Model = model.IsFinished ? null : model;
            Refresh();
        }

        /// <summary>
        /// Called by the reward window once the quest's reward is given.
        /// </summary>
        public void FinishQuest()
        {
            MonoSingleton<DailyQuestsManager>.Instance.FinishQuest(Model);
            Model = null;
            Refresh();
        }

        /// <summary>
        /// A discarded quest counts as finished, without its reward.
        /// </summary>
        private void DiscardButtonOnClick()
        {
            DiscardDialog.Display(isConfirmed =>
            {
                if (isConfirmed)
                {
                    FinishQuest();
                }
            });
        }

        private void Refresh()
        {
            _descriptionText.text = Model != null ? Model.Description : string.Empty;
            _progressText.text = Model != null ? Mathf.Min(Model.Progress, Model.Goal) + "/" + Model.Goal : string.Empty;
            _completeMark.SetActive(Model != null && Model.IsComplete);
            _discardButton.gameObject.SetActive(Model != null && !Model.IsComplete);
        }
    }
}
