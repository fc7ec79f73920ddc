// Stand-in for the GIF encoder behind FramesRecorder.ShareGif. The stand-in frames hold no pixels,
// so it encodes nothing: it reports progress frame by frame and writes the result to the log.
using System;
using UnityEngine;

namespace NativeShare
{
    public static class GifWriter
    {
        /// <summary>
        /// Returns the name of the GIF made.
        /// </summary>
        public static string Save(int frameCount, int width, int height, float frameTime, Action<float> progressChanged)
        {
            for (var i = 1; i <= frameCount; i++)
            {
                if (progressChanged != null) progressChanged((float)i / frameCount);
            }
            var name = "LastMoments.gif";
            Debug.LogFormat("[GIF] {0}: {1} frames of {2}x{3}, {4} s each", name, frameCount, width, height, frameTime);
            return name;
        }
    }
}
