using Assets.Scripts.UI.Windows;
using UnityEngine;

namespace Assets.Scripts.UI.ProgressSavingSystem
{
    /// <summary>
    /// Gives the progress synchronization its screens by static access: the waiting screen, the
    /// failure notice and the two choice dialogs. It sits on an active scene object so its Awake
    /// makes them available.
    /// </summary>
    public class ProgressSavingSystemController : MonoBehaviour
    {
        private static ProgressSavingSystemController _instance;

        [SerializeField]
        private GameObject _waitingScreen;
        [SerializeField]
        private NotificationWindow _syncronizationFailedWindow;
        [SerializeField]
        private AccountsMismatchDialog _accountsMismatchDialog;
        [SerializeField]
        private ConflictDialog _conflictDialog;

        public static GameObject WaitingScreen
        {
            get { return _instance._waitingScreen; }
        }

        public static NotificationWindow SyncronizationFailedWindow
        {
            get { return _instance._syncronizationFailedWindow; }
        }

        public static AccountsMismatchDialog AccountsMismatchDialog
        {
            get { return _instance._accountsMismatchDialog; }
        }

        public static ConflictDialog ConflictDialog
        {
            get { return _instance._conflictDialog; }
        }

        private void Awake()
        {
            _instance = this;
        }
    }
}
