namespace ServerSharedCode.Highscores
{
    /// <summary>
    /// The server's answer to a new highscore: the highscore it keeps for the user.
    /// </summary>
    public class SetHighscoreResponseModel
    {
        public int SetValue { get; set; }
    }
}
