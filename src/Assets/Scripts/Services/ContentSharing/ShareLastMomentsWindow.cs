/*
 * Replays the frames held by the FramesRecorder singleton in a LastMoments view, with optional
 * badges for a new highscore or an achievement. The badges are set before the window shows, and
 * then the recorder's frames and frame time go to LastMoments; hiding closes the replay before the
 * window itself.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Components;
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// Replays the last recorded moments of play, to be shared; it can also mark them as a new
    /// highscore or an achievement.
    /// </summary>
    public class ShareLastMomentsWindow : Window
    {
        [SerializeField]
        private LastMoments _lastMoments;
        [SerializeField]
        private GameObject _newHighscoreBadge;
        [SerializeField]
        private GameObject _achievementBadge;

        protected override void Awake()
        {
            base.Awake();
            _lastMoments.Initialize();
        }

        public override void Show()
        {
            // The plain Show marks neither badge.
            Show(false, false);
        }

        public void Show(bool isNewHighscore, bool isAchievement)
        {
            _newHighscoreBadge.SetActive(isNewHighscore);
            _achievementBadge.SetActive(isAchievement);
            base.Show();
            var framesRecorder = MonoSingleton<FramesRecorder>.Instance;
            _lastMoments.Show(framesRecorder.Frames, framesRecorder.FrameTime);
        }

        public override void Hide(bool immediately)
        {
            // The replay is hidden first, whether or not the window hides immediately.
            _lastMoments.Hide();
            base.Hide(immediately);
        }
    }
}
