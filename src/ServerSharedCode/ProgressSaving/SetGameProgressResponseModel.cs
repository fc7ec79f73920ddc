/*
 * Carries one flag telling whether a progress save succeeded.
 */
namespace ServerSharedCode.ProgressSaving
{
    public class SetGameProgressResponseModel
    {
        public bool IsSucceeded { get; set; }
    }
}
