/*
 * Keeps the player's game progress in step with a cloud copy stored per social account. When a
 * round finishes, or when a caller asks, it loads the cloud copy through the ProgressSavingSystem
 * under a timeout that aborts the request and reports failure. If the cloud copy belongs to
 * another account, or is ahead on any tracked value, a dialog lets the player pick a side, and
 * ApplyAndSaveProgress writes that choice locally and to the cloud. Otherwise the local values are
 * merged into the cloud copy, which is saved only if something differed. The timeout handle in
 * _abortPointer is shared by the load and save paths.
 */
using System;
using System.Collections;
using System.Linq;
using ServerSharedCode.ProgressSaving;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ServerAPI;
using Assets.Scripts.UI.ProgressSavingSystem;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
    public class ProgressSavingManager
    {
        /// <summary>
        /// Seconds to wait before a pending load or save is abandoned. Both timeout timers use this
        /// value.
        /// </summary>
        private readonly float _timeout;

        private readonly ProgressSavingSystem _progressSavingSystem;

        /// <summary>
        /// Handle of the pending timeout. AfterSeconds fills it, and Stop clears it when the
        /// request answers; the timeout action sets it to null itself. TryToSyncProgress and
        /// ApplyAndSaveProgress both use it.
        /// </summary>
        private IEnumerator _abortPointer;

        /// <summary>
        /// Registers the social account's id and name with the server client before any request is
        /// made. It also subscribes to the static RoundFinished event, so every finished round
        /// triggers a sync. Dispose must be called to drop that static subscription, which
        /// otherwise keeps this instance reachable.
        /// </summary>
        public ProgressSavingManager(float timeout)
        {
            _progressSavingSystem = new SocialProgressSavingSystem();
            Client.Instance.SetUsername(_progressSavingSystem.UserId, _progressSavingSystem.Username);

            GameController.RoundFinished += OnRoundFinished;
            _timeout = timeout;
        }

        public void Dispose()
        {
            GameController.RoundFinished -= OnRoundFinished;
        }

        /// <summary>
        /// Starts a sync only when sync is activated or forceSync is set; otherwise it reports
        /// false at once. The callback gets true when nothing needed saving or the save succeeded.
        /// It gets false on timeout, load failure, a declined dialog or a failed save.
        /// showLoadingScreen controls both the waiting screen and whether a timeout opens the
        /// failure window.
        /// </summary>
        public void TryToSyncProgress(bool showLoadingScreen = false, bool forceSync = false, Action<bool> callback = null)
        {
            if (GameData.ProgressSynchronization.GameProgressIsSyncActivated || forceSync)
            {
                ProgressSavingSystemController.WaitingScreen.SetActive(showLoadingScreen);

                // The timeout action clears _abortPointer first, so a later Stop has nothing to
                // cancel. It then calls Abort, so a late load reply no longer reaches the handler
                // below.
                CoroutinesHolder.AfterSeconds(ref _abortPointer, _timeout, () =>
                {
                    UnityEngine.Debug.LogFormat("Aborting (timeout: {0})", _timeout);
                    _abortPointer = null;
                    _progressSavingSystem.Abort();
                    callback.SafeInvoke(false);
                    ProgressSavingSystemController.WaitingScreen.SetActive(false);
                    if(showLoadingScreen)
                    {
                        ProgressSavingSystemController.SyncronizationFailedWindow.Show();
                    }
                });

                // Whatever the load outcome, the timer is stopped and the waiting screen hidden
                // before the result is examined.
                _progressSavingSystem.Load((result, cloudGameProgress) =>
                {
                    CoroutinesHolder.Stop(ref _abortPointer);
                    ProgressSavingSystemController.WaitingScreen.SetActive(false);

                    // A failed load leaves local data and the linked account untouched.
                    if (!result)
                    {
                        callback.SafeInvoke(false);
                        return;
                    }

                    //accounts are different, user should resolve the mismatch by choosing universal progress or by linking non-matching social account
                    if (_progressSavingSystem.UserId != GameData.ProgressSynchronization.GameProgressSyncAccountId
                        && !string.IsNullOrEmpty(GameData.ProgressSynchronization.GameProgressSyncAccountId))
                    {
                        // A chosen side goes to ApplyAndSaveProgress. Its reset flag is true only
                        // when the chosen progress == cloudGameProgress, so picking the cloud copy
                        // resets the running game.
                        ProgressSavingSystemController.AccountsMismatchDialog.Display(_progressSavingSystem.Username, GameData.ProgressSynchronization.GameProgressSyncAccountName, GameProgress.Local, cloudGameProgress, (progress, isChosen) =>
                        {
                            if (isChosen)
                            {
                                ApplyAndSaveProgress(cloudGameProgress == progress, progress, callback);
                            }
                            else
                            {
                                //hard sync has failed and we have no proper account linked to sync progress with
                                if (progress == null)
                                {
                                    // Declining with no progress turns automatic syncing off, so
                                    // OnRoundFinished no longer syncs and only a forced sync
                                    // reaches Load.
                                    GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
                                }

                                callback.SafeInvoke(false);
                            }
                        });
                    }
                    else
                    {
                        //progress synchronization result should remain unchanged unless conditions below would be met
                        var quickProgressSyncResult = false;

                        #region Prepare sync values

                        // The local values are read once here and reused by both the conflict test
                        // and the merge below.
                        var localHighScore = global::GameData.Highscore;
                        var localAvailableHelmetsIds = GameData.Characters.Collected;
                        var localTowerLevel = GameData.Tower.CurrentLevel;
                        var localTowerPower = GameData.Tower.Power;
                        var localGameSessionsAmount = GameSettings.GameSessionsAmount;
                        var localReceivedKignsChestsAmount = GameSettings.KingChestsAmount;
                        var localNextGiftTime = global::GameData.NextGiftTime;
                        var localGiftChest = global::GameData.IsTowerGiftChestOpened;

                        #endregion

                        #region Quick check

                        //we should define user id before making transaction if he does not exist yet
                        if (string.IsNullOrEmpty(GameData.ProgressSynchronization.GameProgressSyncAccountId))
                        {
                            // With no linked account yet, the merge path must save even if every
                            // value matches, so the account id gets recorded.
                            UnityEngine.Debug.Log("UserId not set!");
                            quickProgressSyncResult = true;
                        }

                        // Except yields the cloud ids that are missing locally. Cloud {1,3}
                        // against local {1,2} leaves {3}, so the cloud counts as ahead even though
                        // both hold two helmets.
                        var userHasMoreHelmetsInCloud = cloudGameProgress.AvailableHelmetsIds.Except(localAvailableHelmetsIds).Any();

                        // The cloud wins a conflict when any tracked value is larger there.
                        // TowerLevel counts only from Revision 3, and the gift chest only after
                        // Revision 1; the chest conflicts when it is still closed in the cloud but
                        // opened locally. Stars and crowns are not tested. Example: cloud
                        // Highscore 200 against local 150 opens the dialog, while 120 against 150
                        // falls through to the merge.
                        if (cloudGameProgress.Highscore > localHighScore
                            || userHasMoreHelmetsInCloud
                            || (cloudGameProgress.TowerLevel > localTowerLevel && cloudGameProgress.Revision >= 3)
                            || cloudGameProgress.TowerPower > localTowerPower
                            || cloudGameProgress.GameSessionsAmount > localGameSessionsAmount
                            || cloudGameProgress.KingChestsAmount > localReceivedKignsChestsAmount
                            || cloudGameProgress.NextGiftTime > localNextGiftTime
                            || (cloudGameProgress.Revision > 1 && !cloudGameProgress.IsTowerGiftChestOpened && localGiftChest))
                        {
                            // These checks repeat the conditions above one by one, only to log
                            // which values caused the conflict.
                            if(cloudGameProgress.Highscore > localHighScore)
                            {
                                UnityEngine.Debug.Log("Conflict: Highscore");
                            }

                            if(userHasMoreHelmetsInCloud)
                            {
                                UnityEngine.Debug.Log("Conflict: userHasMoreHelmetsInCloud");
                            }

                            if(cloudGameProgress.TowerLevel > localTowerLevel && cloudGameProgress.Revision >= 3)
                            {
                                UnityEngine.Debug.Log("Conflict: TowerLevel");
                            }

                            if(cloudGameProgress.TowerPower > localTowerPower)
                            {
                                UnityEngine.Debug.Log("Conflict: TowerPower");
                            }

                            if(cloudGameProgress.GameSessionsAmount > localGameSessionsAmount)
                            {
                                UnityEngine.Debug.Log("Conflict: GameSessionsAmount");
                            }

                            if(cloudGameProgress.KingChestsAmount > localReceivedKignsChestsAmount)
                            {
                                UnityEngine.Debug.Log("Conflict: KingChestsAmount");
                            }

                            if(cloudGameProgress.NextGiftTime > localNextGiftTime)
                            {
                                UnityEngine.Debug.Log("Conflict: NextGiftTime");
                            }

                            if(cloudGameProgress.Revision > 1 && !cloudGameProgress.IsTowerGiftChestOpened && localGiftChest)
                            {
                                UnityEngine.Debug.Log("Conflict: GiftChest");
                            }

                            //progress conflict - user should select which progress is up-to-date
                            ProgressSavingSystemController.ConflictDialog.Display(GameProgress.Local, cloudGameProgress, (progress, isChosen) =>
                            {
                                if (isChosen)
                                {
                                    ApplyAndSaveProgress(cloudGameProgress == progress, progress, callback);
                                }
                                else
                                {
                                    //hard sync has failed and we have no proper account linked to sync progress with
                                    if (progress == null)
                                    {
                                        GameData.ProgressSynchronization.GameProgressIsSyncActivated = false;
                                    }

                                    callback.SafeInvoke(false);
                                }
                            });
                        }
                        #endregion

                        #region Merge suitable values
                        else
                        {
                            // Reaching this branch means no tested value is larger in the cloud.
                            // Each local value is copied over the cloud copy, and any difference
                            // sets the flag that a save is needed. Example: cloud Highscore 120
                            // with local 150 becomes 150, and the flag turns true.
                            if (cloudGameProgress.Highscore != localHighScore)
                            {
                                UnityEngine.Debug.Log("Saved highscore is lower");
                                cloudGameProgress.Highscore = localHighScore;
                                quickProgressSyncResult = true;
                            }

                            // Only local helmets missing from the cloud are appended, so the cloud
                            // list grows rather than being replaced. Local {1,2,3} against cloud
                            // {1,3} appends 2.
                            var newHelmets = localAvailableHelmetsIds.Except(cloudGameProgress.AvailableHelmetsIds).ToList();
                            if(newHelmets.Any())
                            {
                                cloudGameProgress.AvailableHelmetsIds.AddRange(newHelmets);
                                quickProgressSyncResult = true;
                            }

                            // Before Revision 3 the cloud TowerLevel is left as it is, matching
                            // the conflict test above.
                            if (cloudGameProgress.TowerLevel != localTowerLevel && cloudGameProgress.Revision >= 3)
                            {
                                UnityEngine.Debug.Log("Saved TowerLevel is lower");
                                cloudGameProgress.TowerLevel = localTowerLevel;
                                quickProgressSyncResult = true;
                            }

                            if (cloudGameProgress.TowerPower != localTowerPower)
                            {
                                UnityEngine.Debug.Log("Saved TowerPower is lower");
                                cloudGameProgress.TowerPower = localTowerPower;
                                quickProgressSyncResult = true;
                            }

                            if (cloudGameProgress.GameSessionsAmount != localGameSessionsAmount)
                            {
                                UnityEngine.Debug.Log("Saved GameSessionsAmount is lower!");
                                cloudGameProgress.GameSessionsAmount = localGameSessionsAmount;
                                quickProgressSyncResult = true;
                            }

                            if (cloudGameProgress.KingChestsAmount != localReceivedKignsChestsAmount)
                            {
                                UnityEngine.Debug.Log("Saved ReceivedKignsChestsAmount is lower!");
                                cloudGameProgress.KingChestsAmount = localReceivedKignsChestsAmount;
                                quickProgressSyncResult = true;
                            }

                            if (DateTime.Compare(cloudGameProgress.NextGiftTime, localNextGiftTime) != 0)
                            {
                                UnityEngine.Debug.Log("Saved NextGiftTime differs!");
                                cloudGameProgress.NextGiftTime = localNextGiftTime;
                                quickProgressSyncResult = true;
                            }

                            // The gift chest is copied whatever the revision, unlike in the
                            // conflict test.
                            if (cloudGameProgress.IsTowerGiftChestOpened != localGiftChest)
                            {
                                UnityEngine.Debug.Log("GiftChest differs!");
                                cloudGameProgress.IsTowerGiftChestOpened = localGiftChest;
                                quickProgressSyncResult = true;
                            }

                            // Stars and crowns always take the local value here, because the
                            // conflict test never looks at them.
                            if(cloudGameProgress.StarsCount != GameData.Resources.Stars.Value)
                            {
                                UnityEngine.Debug.Log("StarsCount differs!");
                                cloudGameProgress.StarsCount = GameData.Resources.Stars.Value;
                                quickProgressSyncResult = true;
                            }

                            if(cloudGameProgress.CrownsCount != GameData.Resources.Crowns.Value)
                            {
                                UnityEngine.Debug.Log("CrownsCount differs!");
                                cloudGameProgress.CrownsCount = GameData.Resources.Crowns.Value;
                                quickProgressSyncResult = true;
                            }
                            #endregion

                            // Nothing to save means the cloud already matches, so the sync counts
                            // as successful.
                            if (quickProgressSyncResult)
                            {
                                // This save has no timeout or waiting screen of its own; the
                                // callback receives the save result directly.
                                _progressSavingSystem.Save(cloudGameProgress, isSaved =>
                                {
                                    callback.SafeInvoke(isSaved);
                                });
                                // The linked account is recorded as soon as the save starts,
                                // before its result is known. The next sync therefore compares
                                // against this user even if the save fails.
                                GameData.ProgressSynchronization.GameProgressSyncAccountId = _progressSavingSystem.UserId;
                                GameData.ProgressSynchronization.GameProgressSyncAccountName = _progressSavingSystem.Username;
                            }
                            else
                            {
                                callback.SafeInvoke(true);
                            }
                        }
                    }
                });
            }
            else
            {
                callback.SafeInvoke(false);
            }
        }

        /// <summary>
        /// Makes the chosen progress the current one. When the cloud copy was chosen, coins and the
        /// tutorial flag are cleared and a running game is reset first. The save then starts under
        /// its own timeout. The local data is overwritten right after, without waiting for the save
        /// result, so local state follows the choice even when the save fails or times out.
        /// </summary>
        private void ApplyAndSaveProgress(bool isResetRequired, GameProgress progress, Action<bool> callback)
        {
            if (isResetRequired)
            {
                GameData.Resources.Coins.Value = 0;
                GameController.Coins = 0;
                GameController.Instance.IsTutorial = false;
                if (GameController.isGameStarted)
                {
                    GameController.isGameStarted = false;
                    GameController.Instance.GameReset();
                    GameController.Instance.UIController.GameReset();
                    GameController.Instance.UIController.TEMP_ShowKingsChestWindowAfterProgressSync();
                }
            }

            // This timeout reports failure but, unlike the one in TryToSyncProgress, never shows
            // the failure window.
            ProgressSavingSystemController.WaitingScreen.SetActive(true);
            CoroutinesHolder.AfterSeconds(ref _abortPointer, _timeout, () =>
            {
                UnityEngine.Debug.LogFormat("Aborting (timeout: {0})", _timeout);
                _abortPointer = null;
                _progressSavingSystem.Abort();
                ProgressSavingSystemController.WaitingScreen.SetActive(false);
                callback.SafeInvoke(false);
            });
            _progressSavingSystem.Save(progress, saveResult =>
            {
                CoroutinesHolder.Stop(ref _abortPointer);
                ProgressSavingSystemController.WaitingScreen.SetActive(false);
                callback.SafeInvoke(saveResult);
            });

            global::GameData.Highscore = progress.Highscore;
            GameData.Characters.Collected = progress.AvailableHelmetsIds;
            GameData.Tower.CurrentLevel.Value = progress.TowerLevel;
            GameData.Tower.Power = progress.TowerPower;
            // The tower is rebuilt and the player repositioned only after the new level and power
            // are written, so both use the chosen values.
            GameController.Instance.HeroTower.BuildTower();
            GameController.Instance.LevelController.PlayerCharacter.ResetPosition();
            GameSettings.GameSessionsAmount = progress.GameSessionsAmount;
            // Recording the current user as the linked account means the next sync no longer sees
            // an account mismatch.
            GameData.ProgressSynchronization.GameProgressSyncAccountId = _progressSavingSystem.UserId;
            GameData.ProgressSynchronization.GameProgressSyncAccountName = _progressSavingSystem.Username;
            GameSettings.KingChestsAmount.Value = progress.KingChestsAmount;
            global::GameData.NextGiftTime.Value = progress.NextGiftTime;
            global::GameData.IsTowerGiftChestOpened = progress.IsTowerGiftChestOpened;
            GameData.Resources.Stars.Value = progress.StarsCount;
            GameData.Resources.Crowns.Value = progress.CrownsCount;
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Tutorial, progress.TutorialChestsCount);
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Common, progress.CommonChestsCount);
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Rare, progress.RareChestsCount);
            GameData.LockedChests.SetGatheredLockedChestsCountByRarity(UI.LockedChests.LockedChestRarity.Epic, progress.EpicChestsCount);
            global::GameData.IsFollowersTutorialComplete = progress.IsFollowersTutorialComplete;
            GameData.Tutorial.IsFreeLockedChestUsed = progress.IsChestsTutorialComplete;
            global::GameData.IsQuestsTutorialComplete = progress.IsQuestsTutorialComplete;
            GameData.Tutorial.IsReviveUsed = progress.IsReviveUsed;
        }

        /// <summary>
        /// Runs with default arguments: no loading screen, no forced sync and no callback. It
        /// therefore does nothing while sync is deactivated.
        /// </summary>
        private void OnRoundFinished()
        {
            TryToSyncProgress();
        }
    }
}
