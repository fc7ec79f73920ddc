/*
 * Drives the end-of-run screen. When a run ends, TryToActivate works through a chain of
 * early-returning checks and so picks at most one extra offer or panel, and on the regular path it
 * schedules Show 0.3 s later to bring up the restart, share and leaderboard buttons, best score,
 * currency and hearts. Show is guarded by _isShown, which is set only when Show gets through to
 * its end, and Hide clears it while turning every offer off and stopping the pending daily-quest
 * timer. Button and window events are subscribed in OnEnable and removed in OnDisable. Closing the
 * share window during a game over, or closing the leaderboard, calls TryToActivate again. Counters
 * such as _testDriveCooldown, _followUsShownCount and _lastMomentShownCount live on the instance,
 * so they carry over from one run to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DailyQuests;
using Assets.Scripts.Extentions;
using Assets.Scripts.Localization;
using Assets.Scripts.PremiumPacks;
using Assets.Scripts.Services;
using Assets.Scripts.Services.ContentSharing;
using Assets.Scripts.Tutorial;
using Assets.Scripts.UI.Components;
using Assets.Scripts.UI.Leaderboards;
using UnityEngine;
using ButtonComponent = Assets.Scripts.UI.Components.ButtonComponent;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI
{
  public class GameOverScreen : MonoBehaviour
  {
    [SerializeField] private LastMoments _lastMoments;
    [SerializeField] private ButtonComponent _restartButton;
    [SerializeField] private ButtonComponent _openShareLastMomentsButton;
    [SerializeField] private ButtonComponent _openLeaderboardButton;
    [SerializeField] private ButtonComponent _closeLeaderboardButton;
    [SerializeField] private NativeLeaderboards _nativeLeaderboards;
    [SerializeField] private KingRewardButton _kingRewardButton;
    [SerializeField] private ShareLastMomentsWindow _shareLastMomentsWindow;
    [SerializeField] private BuySkinButton _buySkinButton;
    [SerializeField] private RateButton _rateButton;
    [SerializeField] private FollowUsComponent _followUsButton;
    [SerializeField] private BuySkinButton _buyPiggyBankButton;
    [SerializeField] private WatchAdButton _watchAdButton;
    [SerializeField] private GameObject _testDriveButtonsContainer;
    [SerializeField] private List<TestDriveButton> _testDriveButtons;
    [SerializeField] private Leaderboard _leaderboards;
    [SerializeField] private GameObject _centralButtonsContainer;
    [SerializeField] private UIController _uiController;
    /// <summary>
    /// Seconds the daily-quests window stays up before its timer callback reruns TryToActivate and
    /// hides it.
    /// </summary>
    [SerializeField] private float _dailyQuestUpdatedDisplayTime;
    [SerializeField] private float _newDailyQuestCompleteDisplayTime;
    [SerializeField] private TutorialController _tutorialController;
    [SerializeField] private PremiumPacksController _premiumPacksController;
    [SerializeField] private GameObject _crown;
    [SerializeField] private GameObject _crowns;
    [SerializeField] private GameObject _star;
    [SerializeField] private TMPro.TextMeshProUGUI _starsText;
    [SerializeField] private GameObject _currencyBack;
    [SerializeField] private ReviveOffer _reviveOffer;
    [SerializeField] private RecordVideoToggle _recordVideoToggle;
    /// <summary>
    /// Limits the last-moments replay to one showing per instance; only TryToActivate increments
    /// it.
    /// </summary>
    private int _lastMomentShownCount;
    private bool _isNewHighscore;
    /// <summary>
    /// Limits the follow-us button to one showing per instance.
    /// </summary>
    private int _followUsShownCount;
    /// <summary>
    /// Counted down once per TryToActivate call. It is set to 10 when no test-drive helmets were
    /// found, which blocks the test-drive offer for the next nine calls (9, 8, … 1) and allows it
    /// again on the tenth, when the count reaches 0.
    /// </summary>
    private int _testDriveCooldown;
    /// <summary>
    /// Handle of the pending daily-quest timer, kept so Hide can stop it through
    /// CoroutinesHolder.Stop.
    /// </summary>
    private System.Collections.IEnumerator _dailyQuestsWindowDisplayCoroutinePointer;
    private bool _isShown = false;

    private void Awake()
    {
      // LastMoments.Initialize stores the replay's starting size, which its later resizing relies
      // on.
      _lastMoments.Initialize();
      _kingRewardButton.Initialize();
      _watchAdButton.Initialize();
    }

    private void OnEnable()
    {
      // Each subscription here is paired with a removal in OnDisable, so a disabled screen ignores
      // clicks and re-enabling does not add handlers twice.
      _shareLastMomentsWindow.Closed += ShareLastMomentsWindowOnClosed;
      _openShareLastMomentsButton.Click += ShareButtonOnClick;
      _openLeaderboardButton.Click += OpenLeaderboardButtonOnClick;
      _closeLeaderboardButton.Click += CloseLeaderboardButtonOnClick;
      _restartButton.Click += RestartButtonOnClick;
    }

    private void OnDisable()
    {
      _shareLastMomentsWindow.Closed -= ShareLastMomentsWindowOnClosed;
      _openShareLastMomentsButton.Click -= ShareButtonOnClick;
      _openLeaderboardButton.Click -= OpenLeaderboardButtonOnClick;
      _closeLeaderboardButton.Click -= CloseLeaderboardButtonOnClick;
      _restartButton.Click -= RestartButtonOnClick;
    }

    public void Show()
    {
      // Because _isShown is set only at the end, the early returns below leave it false, so later
      // calls run the first steps again.
      if (_isShown) return;
      // Brings the record toggle back while recording is running outside the recorder's native UI.
      if (_recordVideoToggle.VideoRecorder.IsRecording && !_recordVideoToggle.VideoRecorder.IsNativeUIActive)
        _recordVideoToggle.Show();
      // In the fifth session with exactly one king chest, nothing is shown: no bottom panel, no
      // restart button and no score game-over call.
      if (GameSettings.GameSessionsAmount == 5 && GameSettings.KingChestsAmount == 1)
        return;
      _uiController.ShowBotPanel();
      _restartButton.Show();
      ScoreScript.Instance.GameOver();
      // Through the fifth session only the bottom panel and restart appear; share, leaderboard,
      // best score, currency and hearts start from the sixth session.
      if (GameSettings.GameSessionsAmount <= 5)
        return;
      _openShareLastMomentsButton.Show();
      _openLeaderboardButton.Show();
      MonoSingleton<GameController>.Instance.UIController.BestScore.gameObject.SetActive(true);
      MonoSingleton<GameController>.Instance.UIController.BestScore.SetParams(GameData.Highscore);
      _crown.gameObject.SetActive(true);
      _crowns.gameObject.SetActive(true);
      _star.gameObject.SetActive(true);
      _starsText.gameObject.SetActive(true);
      _currencyBack.gameObject.SetActive(true);
      HeartsPanel.Instance.Show();
      _isShown = true;
    }

    public void Hide(bool immediately = false)
    {
      _restartButton.Hide(immediately);
      _openLeaderboardButton.Hide(immediately);
      _openShareLastMomentsButton.Hide(immediately);
      // Stopped first so the timer callback cannot call TryToActivate or reshow the score once the
      // screen is hidden.
      CoroutinesHolder.Stop(ref _dailyQuestsWindowDisplayCoroutinePointer);
      _uiController.DailyQuestsWindow.Hide(immediately);
      _lastMoments.Hide();
      // Turns off every offer TryToActivate may have enabled, so the next decision starts with
      // none visible.
      _centralButtonsContainer.SetActive(false);
      _kingRewardButton.gameObject.SetActive(false);
      _rateButton.gameObject.SetActive(false);
      _followUsButton.gameObject.SetActive(false);
      _buyPiggyBankButton.gameObject.SetActive(false);
      _testDriveButtonsContainer.SetActive(false);
      _leaderboards.gameObject.SetActive(false);
      _premiumPacksController.gameObject.SetActive(false);
      _buySkinButton.gameObject.SetActive(false);
      _watchAdButton.gameObject.SetActive(false);
      HeartsPanel.Instance.Hide();
      _isShown = false;
    }

    public void OfferRevive()
    {
      // Works as a toggle: the first call shows the offer, and a call while it is active closes it
      // and shows the hearts panel instead.
      if (!_reviveOffer.gameObject.activeSelf)
      {
        _reviveOffer.Show();
      }
      else
      {
        if (_reviveOffer.gameObject.activeSelf)
          _reviveOffer.gameObject.SetActive(false);
        HeartsPanel.Instance.Show();
      }
    }

    public void TryToActivate()
    {
      // For example, a cooldown of 10 set by a failed test-drive lookup reaches 0, and so allows
      // that offer, on the tenth call after it.
      if (_testDriveCooldown > 0)
          _testDriveCooldown--;
      _centralButtonsContainer.SetActive(true);

      // Requests a rewarded ad in advance so one can be ready for offers shown later.
      if (!MonoSingleton<AdManager>.Instance.IsRewardReady)
        MonoSingleton<AdManager>.Instance.RequestRew();

      // A new best after the tenth session opens the share window in place of the central buttons
      // and returns. _isNewHighscore then makes a later call, once this check no longer matches,
      // show the leaderboard.
      if (GameController.Points > GameData.Highscore && GameSettings.GameSessionsAmount > 10)
      {
        _isNewHighscore = true;
        int newHighscoreRank = _leaderboards.GetLeaderboardRankIndex(GameController.Points);
        int oldHighscoreRank = _leaderboards.GetLeaderboardRankIndex(GameData.Highscore);
        // A smaller index is taken here as a higher rank; for example, old index 6 and new index 2
        // counts as climbing from outside indexes 0–3.
        var wasNotInTop4AndRankedUp = oldHighscoreRank > 3 && oldHighscoreRank > newHighscoreRank;
        _shareLastMomentsWindow.Show(true, wasNotInTop4AndRankedUp);
        _centralButtonsContainer.SetActive(false);
        // Flags the moment so the rate button can be chosen on a later call.
        UIController.IsGoodRateButtonMoment = true;
        MonoSingleton<GameController>.Instance.ScoreApply();
        return;
      }
      // Shows the leaderboard and schedules Show, then clears the flag so the following call goes
      // through the normal chain.
      if (_isNewHighscore)
      {
        MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.3f, () => Show());
        _leaderboards.Show(true, false);
        _isNewHighscore = false;
        return;
      }
      // Random.Range(0, 4) returns 0–3, so this is a 1-in-4 chance to show updated daily quests
      // with the score hidden. After _dailyQuestUpdatedDisplayTime seconds the callback reruns
      // TryToActivate, then hides the window and restores the score.
      if (!_uiController.DailyQuestsWindow.IsShown && DailyQuestsManager.AreQuestsAvailable &&
          _uiController.DailyQuestsWindow.ViewModels.Any(m => m.IsUpdated) && UnityEngine.Random.Range(0, 4) == 0)
      {
        _uiController.DailyQuestsWindow.Show(false);
        ScoreScript.Instance.gameObject.SetActive(false);
        CoroutinesHolder.AfterSeconds(ref _dailyQuestsWindowDisplayCoroutinePointer, _dailyQuestUpdatedDisplayTime, () =>
          {
            TryToActivate();
            _uiController.DailyQuestsWindow.Hide(false);
            ScoreScript.Instance.gameObject.SetActive(true);
          }
        );
        return;
      }
      // Regular path: the base buttons appear after 0.3 s and the score is applied, then at most
      // one extra offer is picked below.
      MonoSingleton<CoroutinesHolder>.Instance.AfterSeconds(0.3f, () => Show());
      MonoSingleton<GameController>.Instance.ScoreApply();
      // Sessions one to five end here with no offers, so the next check always holds.
      if (GameSettings.GameSessionsAmount < 6)
      {
        return;
      }
      if (GameSettings.GameSessionsAmount > 5)
      {
        // An active test drive takes precedence. The temporary premium pack is shown if its helmet
        // is the test-driven character; otherwise a buy button for that character appears. The
        // chain then ends.
        if (GameData.Characters.IsTestDriveActive)
        {
          int characterIndex =
            Array.FindIndex(MonoSingleton<GameController>.Instance.CharacterList, c => c.Id == PremiumPackManager.TempOffer.HelmetId);
          if (MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Value == PremiumPackManager.TempOffer &&
              characterIndex == GameData.Characters.TestDriveCharacterIndex)
          {
            _premiumPacksController.gameObject.SetActive(true);
          }
          else
          {
            _buySkinButton.SetData(GameData.Characters.TestDriveCharacterIndex);
            UiAudioManager.Instance.PlayButtonAppearanceSound();
          }

          // The test drive is stopped once the controller's counter reaches zero.
          if (MonoSingleton<GameController>.Instance.TestDriveCounter == 0)
            MonoSingleton<GameController>.Instance.StopTestDrive();
          return;
        }
        // A 1-in-12 chance to show the current premium pack, provided one exists.
        if (UnityEngine.Random.Range(0, 12) == 0 && MonoSingleton<PremiumPackManager>.Instance.CurrentPremiumPack.Value != null)
        {
          _premiumPacksController.gameObject.SetActive(true);
          return;
        }
        // The rate button needs a flagged moment, a stored value above 2 under the player
        // character's id, no earlier press and more than 20 sessions. Clearing the flag means it
        // appears at most once per flag.
        if (UIController.IsGoodRateButtonMoment && Services.PlayerPrefs.GetInt(GameController.PlayerCharacter.Id, 0) > 2
          && !GameSettings.IsRateButtonPressed && GameSettings.GameSessionsAmount > 20)
        {
          _rateButton.gameObject.SetActive(true);
          UiAudioManager.Instance.PlayButtonAppearanceSound();
          UIController.IsGoodRateButtonMoment = false;
          return;
        }
        // Random.Range(1, 10) yields 1–9, giving roughly a 1-in-9 chance.
        if (UnityEngine.Random.Range(1, 10) == 1 && GameSettings.IsFollowUsPressed == false
          && GameSettings.GameSessionsAmount > 20 && _followUsShownCount < 1)
        {
          _followUsButton.gameObject.SetActive(true);
          _followUsShownCount++;
          UiAudioManager.Instance.PlayButtonAppearanceSound();
          return;
        }
        // Offers character 1 through the piggy-bank button when armor 1 and that character are
        // both missing, roughly 1 in 11. The offer is shown only without a test-drive index, but
        // the chain ends here either way.
        if (!MonoSingleton<GameController>.Instance.AvailableArmors[1]
          && (!GameData.Characters.IsUnlocked(MonoSingleton<GameController>.Instance.CharacterList[1].Id))
          && UnityEngine.Random.Range(1, 12) == 1 && GameSettings.GameSessionsAmount > 20)
        {
          if (GameData.Characters.TestDriveCharacterIndex == 0)
          {
            _buyPiggyBankButton.SetData(1);
            UiAudioManager.Instance.PlayButtonAppearanceSound();
          }
          return;
        }
        // Roughly a 1-in-8 chance of a buy button for a random unowned helmet. The chain returns
        // here even when a test-drive index blocks the button.
        if (UnityEngine.Random.Range(1, 9) == 1 && GameSettings.GameSessionsAmount > 20)
        {
          if (GameData.Characters.TestDriveCharacterIndex == 0)
          {
            _buySkinButton.SetData(MonoSingleton<GameController>.Instance.RandomNotOwnedHelmetId);
            UiAudioManager.Instance.PlayButtonAppearanceSound();
          }
          return;
        }
        // Roughly a 1-in-8 test-drive offer. It requires no test-drive index, the next allowed
        // time to have passed, no cooldown and more than one collected character.
        if (UnityEngine.Random.Range(1, 9) == 1 && GameData.Characters.TestDriveCharacterIndex == 0 && GameSettings.NextTestDriveTime < UnbiasedTime.Instance.Now() && _testDriveCooldown <= 0 && GameData.Characters.Collected.Count > 1)
        {
          List<int> testDriveHelmetsIds = MonoSingleton<GameController>.Instance.GetTestDriveHelmetsIds(_testDriveButtons.Count);
          if (testDriveHelmetsIds.Count > 0)
          {
            _testDriveButtonsContainer.SetActive(true);
            // Fills one button per returned id and hides the rest; for example, 3 buttons and 2
            // ids hide the third button.
            for (int i = 0; i < _testDriveButtons.Count; i++)
            {
              if (i < testDriveHelmetsIds.Count)
              {
                _testDriveButtons[i].SetData(testDriveHelmetsIds[i]);
              }
              else
              {
                _testDriveButtons[i].gameObject.SetActive(false);
              }
            }
            return;
          }
          else
          {
            // With no helmets to offer, this branch is blocked for the following calls and control
            // falls through to the last-moments check.
            _testDriveCooldown = 10;
          }
        }
        // Roughly a 1-in-11 chance after 15 sessions, once per instance, to replay the recorded
        // frames.
        if (UnityEngine.Random.Range(1, 12) == 1 && GameSettings.GameSessionsAmount > 15 && _lastMomentShownCount < 1)
        {
          _lastMoments.Show(MonoSingleton<FramesRecorder>.Instance.Frames, MonoSingleton<FramesRecorder>.Instance.FrameTime);
          // Waits for three animation completions in turn, passing 1, 1 and 0.9, before
          // deactivating the replay.
          CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 1f, () =>
          {
            CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 1f, () =>
              {
                CoroutinesHolder.AfterNewAnimationComplete(_lastMoments.GetComponent<Animator>(), 0.9f, () =>
                {
                  _lastMoments.gameObject.SetActive(false);
                });
              }
            );
          });
          _lastMomentShownCount++;
          return;
        }
      }

      // Reached only when no offer above returned. The king reward shows if it is full; otherwise
      // Range(1, 5) gives 1–4 and it shows on 2–4, a 3-in-4 chance.
      var shouldBeShown = _kingRewardButton.IsFull || UnityEngine.Random.Range(1, 5) > 1;
      _kingRewardButton.gameObject.SetActive(shouldBeShown);
      if (shouldBeShown)
        UiAudioManager.Instance.PlayButtonAppearanceSound();
      // The watch-ad button is added alongside the king reward, not in place of it.
      if (GameSettings.GameSessionsAmount > 10 && _watchAdButton.IsFull && _watchAdButton.IsAvailable)
      {
        _watchAdButton.gameObject.SetActive(true);
        UiAudioManager.Instance.PlayButtonAppearanceSound();
      }
    }

    private void ShareLastMomentsWindowOnClosed(Window window)
    {
      // During a game over, closing the share window reruns the decision chain; otherwise the
      // start menu comes back.
      if (MonoSingleton<GameController>.Instance.isGameOver)
      {
        TryToActivate();
        return;
      }
      _uiController.ShowStartMenu();
    }

    private void ShareButtonOnClick(ButtonComponent buttonComponent)
    {
      // Hides at once, so only the share window is visible; its Closed handler decides what
      // follows.
      Hide(true);
      _shareLastMomentsWindow.Show();
    }

    private void OpenLeaderboardButtonOnClick(ButtonComponent buttonComponent)
    {
      // The leaderboard replaces the screen. Its close button reruns TryToActivate, including the
      // random offers.
      Hide(false);
      _leaderboards.Show(true, true);
    }

    private void CloseLeaderboardButtonOnClick(ButtonComponent buttonComponent)
    {
      TryToActivate();
    }

    private void RestartButtonOnClick(ButtonComponent buttonComponent)
    {
      // The game state is reset before the UI.
      MonoSingleton<GameController>.Instance.GameReset();
      MonoSingleton<GameController>.Instance.UIController.GameReset();
    }
  }
}
