/*
 * Cloud progress storage keyed by UserId. Save and Load first confirm authentication through the
 * subclass, then send the request through Client.Instance. The reply is routed through a stored
 * handler field that Abort can clear. SocialProgressSavingSystem takes its id and name from
 * Unity's Social.localUser.
 */
using System;
using UnityEngine;
using ServerSharedCode.ProgressSaving;
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ServerAPI;

namespace Assets.Scripts.Services.ProgressSavingSystem
{
    public abstract class ProgressSavingSystem
    {
        #region Api

        /// <summary>
        /// Each field holds the pending reply handler. It is cleared when the reply arrives or on
        /// Abort, so a non-null value at request time means an earlier reply has not yet arrived.
        /// </summary>
        private Action<SetGameProgressResponseModel> _saveGameProgressCallback;
        private Action<GetGameProgressResponseModel> _loadGameProgressCallback;

        #endregion

        #region Properties

        public abstract string UserId { get; }
        public abstract string Username { get;  }

        #endregion

        #region Abstract methods

        protected abstract void CheckAuthentication(Action<bool> callback);

        #endregion

        public void Save(GameProgress cloudGameProgress, Action<bool> callback)
        {
            CheckAuthentication(result =>
            {
                if (result)
                {
                    // A second save while one is pending only logs an error. The new handler
                    // replaces the old one, so the earlier caller is never called back.
                    if(_saveGameProgressCallback != null)
                    {
                        Debug.LogError("SaveGameProgress is still in use!");
                    }
                    _saveGameProgressCallback = response =>
                    {
                        _saveGameProgressCallback = null;
                        // A null response counts as a failed save.
                        callback.SafeInvoke(response != null && response.IsSucceeded);
                    };
                    // The lambda reads the field when the reply arrives instead of capturing the
                    // handler. After Abort clears the field, the reply no longer reaches callback.
                    Client.Instance.SaveGameProgress(UserId, cloudGameProgress, response => _saveGameProgressCallback.SafeInvoke(response));
                }
                else
                {
                    callback.SafeInvoke(false);
                }
            });
        }

        public void Load(Action<bool, GameProgress> callback)
        {
            CheckAuthentication(result =>
            {
                if (result)
                {
                    if(_loadGameProgressCallback != null)
                    {
                        Debug.LogError("LoadGameProgress is still in use!");
                    }
                    _loadGameProgressCallback = response =>
                    {
                        _loadGameProgressCallback = null;
                        // No response means failure. An empty or missing payload is a success with
                        // GameProgress.Empty, so an account without saved data goes through the
                        // normal comparison.
                        if(response == null)
                        {
                            callback.SafeInvoke(false, null);
                        }
                        else if (response.GameProgress == null || response.GameProgress.Length == 0)
                        {
                            callback.SafeInvoke(true, GameProgress.Empty);
                        }
                        else
                        {
                            callback.SafeInvoke(true, GameProgress.FromByteArray(response.GameProgress));
                        }
                    };
                    Client.Instance.LoadGameProgress(UserId, response => _loadGameProgressCallback.SafeInvoke(response));
                }
                else
                {
                    callback.SafeInvoke(false, null);
                }
            });
        }

        public void Abort()
        {
            _saveGameProgressCallback = null;
            _loadGameProgressCallback = null;
        }
    }

    public partial class SocialProgressSavingSystem : ProgressSavingSystem
    {
        public override string UserId
        {
            // Returns null instead of reading through a missing local user.
            get { return Social.localUser != null ? Social.localUser.id : null; }
        }

        public override string Username
        {
            get { return Social.localUser != null ? Social.localUser.userName : null; }
        }
    }
}
