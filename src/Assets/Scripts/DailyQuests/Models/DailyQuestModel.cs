namespace Assets.Scripts.DailyQuests.Models
{
    /// <summary>
    /// One quest of the day: do its deed Goal times. Its reward is taken once, which finishes it.
    /// </summary>
    public class DailyQuestModel
    {
        public enum QuestType
        {
            KillMonsters,
            OpenChests,
            CompleteWorld
        }

        public DailyQuestModel(QuestType type, int goal, int progress, bool isFinished)
        {
            Type = type;
            Goal = goal;
            Progress = progress;
            IsFinished = isFinished;
        }

        public QuestType Type { get; private set; }

        public int Goal { get; private set; }

        public int Progress { get; set; }

        public bool IsFinished { get; set; }

        /// <summary>
        /// Whether the progress moved during the current round.
        /// </summary>
        public bool IsUpdated { get; set; }

        public bool IsComplete
        {
            get { return Progress >= Goal; }
        }

        public string Description
        {
            get
            {
                switch (Type)
                {
                    case QuestType.KillMonsters:
                        return "Kill " + Goal + " monsters";
                    case QuestType.OpenChests:
                        return "Open " + Goal + " chests";
                    default:
                        return "Come back from the volcano " + Goal + " times";
                }
            }
        }
    }
}
