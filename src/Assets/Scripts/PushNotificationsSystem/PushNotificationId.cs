/*
 * Identifiers of the push notifications the game can schedule.
 */
namespace Assets.Scripts.PushNotificationsSystem
{
    public enum PushNotificationId
    {
        PrincessStolenNotification,
        KingsChestNotification
    }
}
