/*
 * Displays the daily quests as one view per quest model from DailyQuestsManager and lets a
 * completed quest be claimed through the reward window. Initialize creates the views. Show
 * initializes the manager if needed, applies interactivity, plays the appearance animation, clears
 * the unreviewed flag, snapshots the complete quests and launches the tutorial. Hide animates out
 * and deactivates the object after a delay. The pending hide coroutine is shared state, and Show
 * cancels it so that a quick reopen is not switched off by an earlier Hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.DailyQuests.Models;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services;
using Assets.Scripts.Services.GameData;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Windows.RewardWindows;
using UnityEngine;
using Assets.Scripts.Tutorial;

namespace Assets.Scripts.UI.Windows
{
    public class DailyQuestsWindow : MonoBehaviour
    {
        #region Fields and Properties

        public event Action Closed;

        [SerializeField]
        private Transform _container;
        [SerializeField]
        private Animator _containerAnimator;
        [SerializeField]
        private DailyQuestView _buttonPrefab;
        [SerializeField]
        private ButtonComponent _closeButton;
        [SerializeField]
        private GameObject _clickBlocker;
        [SerializeField]
        private DialogWindow _discardDialog;
        [SerializeField]
        private DailyQuestRewardWindow _rewardWindow;
		[SerializeField]
        private TutorialController _tutorialController;
        /// <summary>
        /// The capacity is only a starting size; the number of views comes from the quest models at
        /// Initialize.
        /// </summary>
        private readonly List<DailyQuestView> _views = new List<DailyQuestView>(3);

        public bool IsShown { get; private set; }
        /// <summary>
        /// Models of the views that currently have one, in view order.
        /// </summary>
        public IEnumerable<DailyQuestModel> ViewModels
        {
            get { return _views.Where(v => v.Model != null).Select(v => v.Model); }
        }
        /// <summary>
        /// A snapshot of the models that were complete at the last Initialize or Show; it does not
        /// follow later changes.
        /// </summary>
        public IEnumerable<DailyQuestModel> DisplayedCompleteModels { get; private set; }
        /// <summary>
        /// Holds the running delayed deactivation so that Show can stop it or a later Hide can
        /// replace it.
        /// </summary>
        private IEnumerator _hideWindowCoroutinePointer;


        private bool _isInteractive;
        /// <summary>
        /// Static, so it is shared by every instance; Show sets it.
        /// </summary>
        public static bool WasDisplayed { get; set; }
        #endregion //Fields and Properties

        #region Methods
        public DailyQuestView GetViewByModel(DailyQuestModel model)
        {
            return _views.FirstOrDefault(v => v.Model == model);
        }
        /// <summary>
        /// Reapplies the interactivity stored by the last Show whenever the object becomes enabled.
        /// </summary>
        private void OnEnable()
        {
            _closeButton.Click += OnCloseButtonClicked;
            foreach (var view in _views)
            {
                view.IsInteractable = _isInteractive;
            }
        }

        private void OnDisable()
        {
            _closeButton.Click -= OnCloseButtonClicked;
        }

        /// <summary>
        /// Each view gets its position i, the shared discard dialog and the click handler; views
        /// are appended to the list, not replaced.
        /// </summary>
        public void Initialize()
        {
            for (var i = 0; i < DailyQuestsManager.DailyQuestsModels.Count(); i++)
            {
                _views.Add(Instantiate(_buttonPrefab));
                _views[i].transform.SetParent(_container, false);
                _views[i].Index = i;
                _views[i].DiscardDialog = _discardDialog;
                _views[i].gameObject.SetActive(true);
                _views[i].Initialize();
                _views[i].Click += OnViewClick;
            }
            // Taken after the views are initialized, because the models are read from the views.
            DisplayedCompleteModels = ViewModels.Where(m => m.IsComplete).ToList();
        }

        private void OnViewClick(ButtonComponent buttonComponent)
        {
            // The clicked component is matched by reference among the views. Only a view whose
            // model is complete opens the reward window, which receives that view's FinishQuest to
            // call.
            var view = _views.FirstOrDefault(v => v == buttonComponent);
            if (view == null)
            {
                Debug.LogError("Unable to find view, request ignored!");
                return;
            }
            if (view.Model != null && view.Model.IsComplete)
            {
                _rewardWindow.Show(view.FinishQuest);
            }
        }

        private void OnCloseButtonClicked(ButtonComponent buttonComponent)
        {
            Hide();
            Closed.SafeInvoke();
        }

        public void Show(bool isInteractive = true)
        {
            if (!DailyQuestsManager.IsInitialized.Value)
            {
                DailyQuestsManager.Instance.Initialize();
            }
            
            _isInteractive = isInteractive;
            // OnEnable does this too, but does not run when the window is still active.
            foreach (var view in _views)
            {
                view.IsInteractable = isInteractive;
            }
                
            gameObject.SetActive(true);
            // The click blocker is active only in interactive mode; Hide turns it off.
            _clickBlocker.SetActive(isInteractive);
            // Without this, a pending deactivation from an earlier Hide would switch the window
            // off two seconds after it was reopened.
            CoroutinesHolder.Stop(ref _hideWindowCoroutinePointer);
            _containerAnimator.Play("Appearance");
            if (isInteractive)
            {
                _closeButton.Show();
            }
            else
            {
                _closeButton.Hide(true);
            }
            
            IsShown = true;
            Settings.DailyQuests.HasUnreviewedQuests = false;
            DisplayedCompleteModels = ViewModels.Where(m => m.IsComplete).ToList();
			_tutorialController.LaunchTutorial();
            WasDisplayed = true;
        }

        /// <summary>
        /// With immediate set, the animation is skipped and the object is deactivated at once.
        /// </summary>
        public void Hide(bool immediate = false)
        {
            _clickBlocker.SetActive(false);
            if (immediate)
            {
                gameObject.SetActive(false);
            }
            else
            {
                _containerAnimator.Play("Disappearance");
                // The object is deactivated two seconds after the disappearance animation starts;
                // clearing the pointer marks that nothing is pending.
                CoroutinesHolder.AfterSeconds(ref _hideWindowCoroutinePointer, 2f, () =>
                {
                    gameObject.SetActive(false);
                    _hideWindowCoroutinePointer = null;
                });
            }
            _closeButton.Hide(immediate);
            IsShown = false;
        }
        #endregion //Methods
    }
}
