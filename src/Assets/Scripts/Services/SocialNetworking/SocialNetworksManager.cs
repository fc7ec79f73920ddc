/*
 * Creates the progress saving manager in Awake with the serialized sync timeout and disposes it in
 * OnDestroy, which ties its lifetime to this object. ProcessFollowVkRequest is static but reads
 * the configured group address through Instance, so it needs the singleton to exist.
 */
using Assets.Scripts.Extentions;
using Assets.Scripts.Services.ProgressSavingSystem;
using UnityEngine;

namespace Assets.Scripts.Services.SocialNetworking
{
    /// <summary>
    /// Owns the progress saving manager for the scene's lifetime and opens the community group.
    /// </summary>
    public class SocialNetworksManager : MonoSingleton<SocialNetworksManager>
    {
        [SerializeField]
        private float _progressSyncTimeout = 15f;
        [SerializeField]
        private string _vkGroupUrl = "https://vk.com/";

        public ProgressSavingManager ProgressSavingManager { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            ProgressSavingManager = new ProgressSavingManager(_progressSyncTimeout);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ProgressSavingManager.Dispose();
        }

        public static void ProcessFollowVkRequest()
        {
            Application.OpenURL(Instance._vkGroupUrl);
        }
    }
}
