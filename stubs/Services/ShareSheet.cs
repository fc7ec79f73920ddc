// Stand-in for the device's native share sheet behind FramesRecorder.ShareGif: what is shared is
// written to the log.
using UnityEngine;

namespace NativeShare
{
    public static class ShareSheet
    {
        public static void Share(string fileName)
        {
            Debug.LogFormat("[Share] shared {0}", fileName);
        }
    }
}
