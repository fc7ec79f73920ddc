namespace ServerSharedCode.ProgressSaving
{
    /// <summary>
    /// The saved progress as GameProgress.ToByteArray made it; null or empty when none is saved.
    /// </summary>
    public class GetGameProgressResponseModel
    {
        public byte[] GameProgress { get; set; }
    }
}
