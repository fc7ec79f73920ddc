/*
 * Builds a fixed rival table from serialized data and shows it together with the player's best
 * score. Initialize must run once before use: it turns each rival into a profile with the ids
 * rival0, rival1 and so on, and it hooks the close button, which only deactivates the object.
 * GetLeaderboardRankIndex counts only the rivals, while Show lists the rivals together with
 * GameData.Highscore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Services.Facebook;
using Assets.Scripts.UI.Components;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Leaderboards
{
    /// <summary>
    /// A table of rival players with fixed highscores, and the player's own best among them.
    /// </summary>
    public class Leaderboard : MonoBehaviour
    {
        [Serializable]
        private class Rival
        {
            [SerializeField]
            private string _username;
            [SerializeField]
            private int _highscore;
            [SerializeField]
            private Sprite _avatar;

            public string Username
            {
                get { return _username; }
            }

            public int Highscore
            {
                get { return _highscore; }
            }

            public Sprite Avatar
            {
                get { return _avatar; }
            }
        }

        [SerializeField]
        private Rival[] _rivals;
        [SerializeField]
        private string _playerName;
        [SerializeField]
        private TextMeshProUGUI _recordsText;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private ButtonComponent _closeButton;
        /// <summary>
        /// Filled only by Initialize; calling it a second time would add every rival again and hook
        /// the close button twice.
        /// </summary>
        private readonly List<KeyValuePair<IUserProfile, int>> _records = new List<KeyValuePair<IUserProfile, int>>();

        public void Initialize()
        {
            for (var i = 0; i < _rivals.Length; i++)
            {
                var profile = new FakeUserProfile("rival" + i, _rivals[i].Username, _rivals[i].Avatar);
                _records.Add(new KeyValuePair<IUserProfile, int>(profile, _rivals[i].Highscore));
            }
            _closeButton.Click += CloseButtonOnClick;
        }

        private void OnDestroy()
        {
            _closeButton.Click -= CloseButtonOnClick;
        }

        /// <summary>
        /// Zero-based place the score would take among the rivals: the count of rivals above it.
        /// </summary>
        public int GetLeaderboardRankIndex(int score)
        {
            // Only strictly higher scores count, so a tie ranks ahead: with rivals at 500, 300 and
            // 100, a score of 300 gives index 1.
            return _records.Count(r => r.Value > score);
        }

        /// <summary>
        /// Lists everybody by highscore, the player's best included. Without the close button the
        /// table stays until the game-over screen hides it.
        /// </summary>
        public void Show(bool animated, bool showCloseButton)
        {
            // OrderByDescending keeps the original order for equal scores, and the player comes
            // after the rivals, so on a tie the player is listed below the rival: rivals at 500
            // and 300 with a best of 300 list as 1. 500, 2. rival 300, 3. player 300.
            var records = _records.Select(r => new KeyValuePair<string, int>(r.Key.Username, r.Value))
                .Concat(new[] { new KeyValuePair<string, int>(_playerName, GameData.Highscore) })
                .OrderByDescending(r => r.Value);
            var text = new StringBuilder();
            var place = 1;
            foreach (var record in records)
            {
                text.AppendLine(string.Format("{0}. {1} {2}", place++, record.Key, record.Value));
            }
            _recordsText.text = text.ToString();

            // Activated before the animator plays, since an Animator on an inactive object does
            // not run.
            gameObject.SetActive(true);
            if (animated)
            {
                _animator.Play("Appearance");
            }
            if (showCloseButton)
            {
                _closeButton.Show();
            }
            else
            {
                _closeButton.Hide(true);
            }
        }

        private void CloseButtonOnClick(ButtonComponent buttonComponent)
        {
            gameObject.SetActive(false);
        }
    }
}
