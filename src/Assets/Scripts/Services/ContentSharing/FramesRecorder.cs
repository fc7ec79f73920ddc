/*
 * Records a rolling buffer of low-resolution camera frames during each round and adds full-size
 * screenshots on request. The GameController round-start event releases the old frames and turns
 * recording on, and the round-end event turns it off. While recording is on, LateUpdate renders a
 * scaled frame every _frameTime seconds and drops the oldest frame once _maxFramesCount is
 * reached, so the defaults of 0.1 s and 30 frames cover about the last three seconds. Frames
 * exposes the live list, so readers see it change while recording continues.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.Services.ContentSharing
{
    /// <summary>
    /// Keeps the last moments of the running round as small camera frames taken every FrameTime
    /// seconds, and takes screenshots.
    /// </summary>
    public class FramesRecorder : MonoSingleton<FramesRecorder>
    {
        [SerializeField]
        private Camera _camera;
        [SerializeField]
        private float _frameTime = 0.1f;
        [SerializeField]
        private int _maxFramesCount = 30;
        /// <summary>
        /// Fraction of the screen size used for recorded frames: 0.25 on a 1920×1080 screen gives
        /// 480×270 textures.
        /// </summary>
        [SerializeField]
        private float _frameScale = 0.25f;

        private readonly List<RenderTexture> _frames = new List<RenderTexture>();
        private bool _isRecording;
        private float _timestamp;

        public List<RenderTexture> Frames
        {
            get { return _frames; }
        }

        public float FrameTime
        {
            get { return _frameTime; }
        }

        protected override void Awake()
        {
            base.Awake();
            GameController.RoundStarted += OnRoundStarted;
            GameController.RoundFinished += OnRoundFinished;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            GameController.RoundStarted -= OnRoundStarted;
            GameController.RoundFinished -= OnRoundFinished;
        }

        private void OnRoundStarted()
        {
            ClearFrames();
            _isRecording = true;
            // Starting the clock here makes the first frame come _frameTime after the round
            // starts.
            _timestamp = Time.time;
        }

        private void OnRoundFinished()
        {
            _isRecording = false;
        }

        private void LateUpdate()
        {
            if (_isRecording && Time.time - _timestamp >= _frameTime)
            {
                // The timestamp jumps to the current time instead of adding _frameTime, so the
                // gaps between frames are at least _frameTime and follow the actual frame timing.
                _timestamp = Time.time;
                if (_frames.Count >= _maxFramesCount)
                {
                    _frames[0].Release();
                    _frames.RemoveAt(0);
                }
                _frames.Add(Capture(_frameScale));
            }
        }

        /// <summary>
        /// Captures the screen at the end of this frame as the newest frame, or as the only one when
        /// clearFrames is set, then calls the callback.
        /// </summary>
        public void TakeScreenshot(Action callback, bool clearFrames)
        {
            StartCoroutine(TakeScreenshotRoutine(callback, clearFrames));
        }

        private IEnumerator TakeScreenshotRoutine(Action callback, bool clearFrames)
        {
            // Waiting for the end of the frame lets the camera finish rendering the frame before
            // it is captured.
            yield return new WaitForEndOfFrame();
            if (clearFrames)
            {
                ClearFrames();
            }
            _frames.Add(Capture(1f));
            callback.SafeInvoke();
        }

        private RenderTexture Capture(float scale)
        {
            // Mathf.Max keeps each side at least one pixel even for a tiny scale or screen; 24 is
            // the depth buffer bit count.
            var texture = new RenderTexture(Mathf.Max(1, (int)(Screen.width * scale)), Mathf.Max(1, (int)(Screen.height * scale)), 24);
            var sourceCamera = _camera != null ? _camera : Camera.main;
            if (sourceCamera != null)
            {
                // The camera renders into the texture, then targetTexture is cleared so the camera
                // goes back to drawing to the screen; with no camera at all, the texture is
                // returned unrendered.
                sourceCamera.targetTexture = texture;
                sourceCamera.Render();
                sourceCamera.targetTexture = null;
            }
            return texture;
        }

        private void ClearFrames()
        {
            foreach (var frame in _frames)
            {
                frame.Release();
            }
            _frames.Clear();
        }
    }
}
