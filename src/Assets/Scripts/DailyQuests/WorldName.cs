/*
 * The worlds whose completion is reported to the daily quests.
 */
namespace Assets.Scripts.DailyQuests
{
    public enum WorldName
    {
        Summerland,
        Volcano
    }
}
