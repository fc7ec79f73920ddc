using UnityEngine;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// The platform's leaderboard, reached through Unity's Social API; reporting signs the local
    /// user in first when needed.
    /// </summary>
    public class NativeLeaderboards : MonoBehaviour
    {
        [SerializeField]
        private string _leaderboardId;

        public void RepScore(int score)
        {
            if (Social.localUser.authenticated)
            {
                ReportScore(score);
            }
            else
            {
                Social.localUser.Authenticate(result =>
                {
                    if (result)
                    {
                        ReportScore(score);
                    }
                });
            }
        }

        private void ReportScore(int score)
        {
            Social.ReportScore(score, _leaderboardId, result => Debug.LogFormat("Score {0} reported: {1}", score, result));
        }
    }
}
