namespace Assets.Scripts.UI
{
    /// <summary>
    /// Whether gameplay video is being recorded, and whether the platform's own recording screen
    /// is up (this build has none, so it never is).
    /// </summary>
    public class VideoRecorder
    {
        public bool IsRecording { get; private set; }

        public bool IsNativeUIActive { get; private set; }

        public void StartRecording()
        {
            IsRecording = true;
        }

        public void StopRecording()
        {
            IsRecording = false;
        }
    }
}
